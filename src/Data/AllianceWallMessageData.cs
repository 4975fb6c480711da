/*
 * A message on the alliance wall: {mkk: key, m: text, tm: unix time, usr:{author}}.
 */
using System;

namespace Data
{
    public class AllianceWallMessageData : BaseData
    {
        public AllianceWallMessageData(SimpleJson.JSONNode data)
            : base(data)
        {
        }

        public string Key
        {
            get { return GetCachedString("mkk"); }
        }

        public string Message
        {
            get { return GetCachedString("m"); }
        }

        /// <summary>The time the message was written (UTC).</summary>
        public DateTime Date
        {
            get { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(GetCachedUInt("tm")); }
        }

        public UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }
    }
}
