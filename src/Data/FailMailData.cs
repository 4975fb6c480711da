/*
 * Base for failed-action reports: it exposes the attacker and defender parties, and the subclasses
 * add a typed failure reason read from "fid".
 */
namespace Data
{
    public class FailMailData : BaseData
    {
        public FailMailData(SimpleJson.JSONNode data)
            : base(data)
        {
        }

        public BattlePartyData Attacker
        {
            get { return GetCached<BattlePartyData>("atc"); }
        }

        public BattlePartyData Defender
        {
            get { return GetCached<BattlePartyData>("def"); }
        }
    }
}
