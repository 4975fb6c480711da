/*
 * Copies a chat message's fields out of its JSON once, at construction, into read-only properties.
 * Only the first name and the phantom flag can change later. Both changes go through update
 * methods that raise NameUpdateEvent, so any view showing the sender's name can refresh.
 */
using System;
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace Data
{
    public class ChatData : Data.BaseData
    {
        public event EmptyHandler NameUpdateEvent;
        public DateTime Time { get; private set; }
        public int UserId { get; private set; }
        public string FirstName { get; private set; }
        public string LastName { get; private set; }
        public string Photo { get; private set; }
        public int AlianceId { get; private set; }
        public Braredex.Vikings.Server.API.ChatRoomType RoomType { get; private set; }
        public int RoomId { get; private set; }
        public string Message { get; private set; }

        public bool IsVip { get; private set; }

        public int VipLevel { get; private set; }

        public int KingdomId { get; private set; }

        public int BaseKingdomId { get; private set; }

        public bool HasPhantom { get; private set; }

        public string AllianceTag { get; private set; }

        public string ChatId { get; private set; }

        public ChatData(JSONNode data) : base(data)
        {
            // The "rid" integer is cast straight to ChatRoomType, with no range check.
            RoomType = (ChatRoomType) data["rid"].AsInt;
            RoomId = data["id"].AsInt;
            UserId = data["uid"].AsInt;
            FirstName = data["fn"].Value;
            LastName = data["ln"].Value;
            Photo = data["ph"].Value;
            Message = data["m"].Value;
            AlianceId = data["aid"].AsInt;
            IsVip = data["v"].AsBool;
            VipLevel = data["vl"].AsInt;

            HasPhantom = data["p"].AsBool;

            AllianceTag = data["at"].Value;

            // "mkid" takes precedence; "kid" is used only when "mkid" is missing or 0.
            KingdomId = data["mkid"].AsInt;
            
            if (KingdomId == 0)
                KingdomId = data["kid"].AsInt;

            BaseKingdomId = data["mbid"].AsInt;

            // "t" holds seconds since 1970-01-01. The constructed DateTime has unspecified kind,
            // which ToLocalTime treats as UTC; for example, t = 86400 becomes 1970-01-02 00:00 UTC
            // shown in local time.
            Time = new DateTime(1970, 1, 1).AddSeconds(data["t"].AsDouble).ToLocalTime();
        }

        /// <summary>
        /// Only FirstName is replaced; LastName stays as received.
        /// </summary>
        public void UpdateName(string name)
        {
            FirstName = name;
            if (NameUpdateEvent != null) NameUpdateEvent();
        }

        public void UpdatePhantom(bool value)
        {
            HasPhantom = value;
            if (NameUpdateEvent != null) NameUpdateEvent();
        }
    }
}
