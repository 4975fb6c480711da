/*
 * Typed view of a social profile entry: name, photo URL, power, castle level, kingdom, register
 * and visit times and a login id, each read by short key.
 */
namespace Data.Social
{
    public class UserData : BaseData
    {
        public UserData(SimpleJson.JSONNode data) : base(data) {}

        public string Username
        {
            get { return GetCachedString("n"); }
        }

        public string PhotoUrl
        {
            get { return GetCachedString("ph"); }
        }

        public double Power
        {
            get { return GetCachedDouble("p"); }
        }

        public int CastleLevel
        {
            get { return GetCachedInt("cl"); }
        }

        public int KingdomId
        {
            get { return GetCachedInt("kid"); }
        }

        /// <summary>
        /// Register and visit times are returned as raw unsigned integers with no conversion to
        /// DateTime, so callers interpret the value.
        /// </summary>
        public uint RegisterTime
        {
            get { return GetCachedUInt("r"); }
        }

        public uint VisitTime
        {
            get { return GetCachedUInt("v"); }
        }

        public string LoginId
        {
            get { return GetCachedString("lid"); }
        }
    }
}
