/*
 * Fail mail for an assault, whose Reason is the fid value cast to AssaultFailReason.
 */
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace Data
{
    public class AssaultFailMailData : FailMailData
    {
        public AssaultFailReason Reason
        {
            get { return (AssaultFailReason) GetCachedInt("fid"); }
        }

        public AssaultFailMailData(JSONNode data) : base(data)
        {
        }
    }
}
