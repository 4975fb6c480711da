/*
 * Reads a loot report from the node on access: the place where it happened, the attacking party,
 * the looted resources as a type-to-amount map, gold, the attack count and whether the march
 * completed.
 */
namespace Data
{
    using SimpleJson;

    public class LootMailData : BaseData
    {
        public LootMailData(JSONNode data)
            : base(data)
        {
        }

        public LocationData Location
        {
            get { return GetCached<LocationData>("lcn"); }
        }

        public BattlePartyData Attacker
        {
            get { return GetCached<BattlePartyData>("atc"); }
        }

        public BattleResourceData Resources
        {
            get { return GetCached<BattleResourceData>("rss"); }
        }

        public int Gold
        {
            get { return GetCachedInt("g"); }
        }

        public int AttacksCount
        {
            get { return GetCachedInt("ac"); }
        }

        public bool MarchCompleted
        {
            get { return GetCachedBool("mc"); }
        }
    }
}
