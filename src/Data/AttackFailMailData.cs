/*
 * Fail mail for an attack, whose Reason is the fid value cast to AttackFailReason.
 */
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace Data
{
    public class AttackFailMailData : FailMailData
    {
        public AttackFailReason Reason
        {
            get { return (AttackFailReason) GetCachedInt("fid"); }
        }

        public AttackFailMailData(JSONNode data) : base(data)
        {
        }
    }
}
