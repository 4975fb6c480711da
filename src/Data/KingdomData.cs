/*
 * Kingdom record. Its id and map point are read once in the constructor, while skin, location
 * count, name, wonder type, king and registration time are read through cached getters.
 */
using SimpleJson;

namespace Data
{
    public class KingdomData : BaseData
    {
        public int KingdomId;
        public Point Point;

        public int SkinId
        {
            get { return GetCachedInt("sid"); }
        }

        public int LocationsCount
        {
            get { return GetCachedInt("cts"); }
        }

        public string Name
        {
            get { return GetCachedString("n"); }
        }

        public int WonderType
        {
            get { return GetCachedInt("wid"); }
        }

        public UserData King
        {
            get { return GetCached<UserData>("usr"); }
        }

        public System.DateTime Registered
        {
            get { return Helper.UnixTimeToLocal(GetCachedUInt("r")); }
        }

        public KingdomData(JSONNode data) : base(data)
        {
            KingdomId = data["kid"].AsInt;

            // The point's third coordinate is always 0 here.
            Point = new Point(data["x"].AsInt, data["y"].AsInt, 0);
        }

        /// <summary>
        /// Looks the kingdom up by KingdomId, not by SkinId.
        /// </summary>
        public KingdomHelper.KingdomInfo GetSkin()
        {
            return KingdomHelper.GetKingdom(KingdomId);
        }
    }
}
