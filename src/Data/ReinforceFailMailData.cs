/*
 * Failed reinforcement report that adds a typed reason, read from "fid", to the attacker and
 * defender parties.
 */
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace Data
{
    public class ReinforceFailMailData : FailMailData
    {
        public ReinforceFailMailData(JSONNode data)
            : base(data)
        { }

        public ReinforceFailReason Reason
        {
            get { return (ReinforceFailReason)GetCachedInt("fid"); }
        }
    }
}
