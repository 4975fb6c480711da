/*
 * Describes one entry in a mail list. DialogMailData adds the message count and the latest message
 * for private dialogs. Header fields are read from the node on access, while IsAlliance is fixed
 * by the caller at construction.
 */
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace Data
{
    public class MailData : BaseData
    {
        public MailData(JSONNode data, bool isAlliance = false)
            : base(data)
        {
            IsAlliance = isAlliance;
        }

        public bool IsAlliance { get; private set; }

        public string Key
        {
            get { return GetCachedString("mkk"); }
        }

        public MailGroup Group
        {
            get { return (MailGroup)GetCachedInt("gid"); }
        }

        public MailType Type
        {
            get { return (MailType)GetCachedInt("tid"); }
        }

        /// <summary>
        /// Reads the same "tid" value as Type, but casts it to MessageType instead of MailType.
        /// </summary>
        public MessageType AllianceType
        {
            get { return (MessageType)GetCachedInt("tid"); }
        }

        public bool Unread
        {
            // Reads and writes the node directly, so setting Unread changes the stored JSON
            // itself.
            get { return GetJsonNode("u").AsBool; }
            set { GetJsonNode("u").AsBool = value; }
        }

        public uint Time
        {
            // Uses "tm" when present and falls back to "t" when "tm" is absent.
            get { return GetCachedUInt(Contains("tm") ? "tm" : "t"); }
        }

        public System.DateTime Date
        {
            get { return Helper.UnixTimeToLocal(Time); }
        }

        public UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }
    }

    public class DialogMailData : MailData
    {
        public DialogMailData(JSONNode data) : base(data)
        {
        }

        public int MessageCount
        {
            get { return GetCachedInt("mc"); }
            // Writes through SetCached, so a later read of MessageCount returns the assigned
            // count.
            set { SetCached("mc", value); }
        }

        public MailMessageData Message
        {
            get { return GetCached<MailMessageData>("msg"); }
        }
    }
}
