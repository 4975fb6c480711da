/*
 * Failed spy report that adds a typed reason, read from "fid", to the attacker and defender
 * parties.
 */
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace Data
{
    public class SpyFailMailData : FailMailData
    {
        public SpyFailMailData(JSONNode data)
            : base(data)
        {
        }

        public SpyFailReason Reason
        {
            get { return (SpyFailReason)GetCachedInt("fid"); }
        }
    }
}
