/*
 * Holds one dialog message: text from "s", direction from "did", and a Unix time from "tm" that
 * Date converts to local time through Helper.UnixTimeToLocal.
 */
namespace Data
{
    using SimpleJson;

    public class MailMessageData : BaseData
    {
        public MailMessageData(JSONNode data)
            : base(data)
        {
        }

        public string Message
        {
            get { return GetCachedString("s"); }
        }

        public MailDirection Direction
        {
            get { return (MailDirection)GetCachedInt("did"); }
        }

        public uint Time
        {
            get { return GetCachedUInt("tm"); }
        }

        public System.DateTime Date
        {
            get { return Helper.UnixTimeToLocal(Time); }
        }
    }
}
