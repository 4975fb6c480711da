/*
 * Reads a map wonder's state, its state time and the alliance id from the "sid", "sts" and "aid"
 * fields. The values are cast or returned as they stand, with no checks.
 */
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace Data
{
    public class WonderStateData : Data.BaseData
    {
        public WonderStateData(JSONNode data) : base(data)
        {
        }

        public WonderLocationState State
        {
            get { return (WonderLocationState) GetCachedInt("sid"); }
        }

        public int StateTime
        {
            get { return GetCachedInt("sts"); }
        }

        public int AllianceId
        {
            get { return GetCachedInt("aid"); }
        }
    }
}
