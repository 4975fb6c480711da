/*
 * Reports a reinforcement sent between players. It reads mail header fields (key, type, group,
 * unread count, Unix time), the direction and the sending and receiving parties from the node on
 * access.
 */
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace Data
{
    public class ReinforceMailData : BaseData
    {
        public ReinforceMailData(JSONNode data)
            : base(data)
        {
        }

        public string Key
        {
            get { return GetCachedString("mkk"); }
        }

        public int Type
        {
            get { return GetCachedInt("tid"); }
        }

        public int GroupId
        {
            get { return GetCachedInt("gid"); }
        }

        /// <summary>
        /// Unread is an int here, read from "u", whereas MailData reads it as a bool.
        /// </summary>
        public int Unread
        {
            get { return GetCachedInt("u"); }
        }

        public uint Time
        {
            get { return GetCachedUInt("tm"); }
        }

        public ReinforceDirection Direction
        {
            get { return (ReinforceDirection)GetCachedInt("did"); }
        }

        /// <summary>
        /// Sender and Receiver are full parties, each with its own units and hero, read from "snd"
        /// and "rcv".
        /// </summary>
        public BattlePartyData Sender
        {
            get { return GetCached<BattlePartyData>("snd"); }
        }

        public BattlePartyData Receiver
        {
            get { return GetCached<BattlePartyData>("rcv"); }
        }
    }
}
