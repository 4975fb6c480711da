/*
 * A request to join an alliance or an invitation: {mkk: key, tp: MessageType, tm: unix time,
 * usr:{user}, aln:{alliance}}.
 */
using System;
using Braredex.Vikings.Server.API;

namespace Data
{
    public class AllianceRequestData : BaseData
    {
        public AllianceRequestData(SimpleJson.JSONNode data)
            : base(data)
        {
        }

        public string Key
        {
            get { return GetCachedString("mkk"); }
        }

        public MessageType Type
        {
            get { return (MessageType)GetCachedInt("tp"); }
        }

        /// <summary>The time the request was made (UTC).</summary>
        public DateTime Date
        {
            get { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(GetCachedUInt("tm")); }
        }

        public UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }

        public AllianceData Alliance
        {
            get { return GetCached<AllianceData>("aln"); }
        }
    }
}
