/*
 * Parses battle report mail into typed views. BattleMailData builds its reinforcement and attacker
 * party lists once, in the constructor. Single values such as result, location, main attacker,
 * defender and resources are read from the node through the base getters when accessed.
 * BattlePartyData describes one side of the fight and builds its unit list when it is constructed.
 * BattleResourceData turns an array of resource entries into a dictionary keyed by resource type.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace Data
{
    public class BattleMailData : BaseData
    {
        public readonly List<BattlePartyData> Reinforces = new List<BattlePartyData>();
        public readonly List<BattlePartyData> Attackers = new List<BattlePartyData>();

        public BattleMailData(JSONNode data)
            : base(data)
        {
            // Each "rnf" element wraps its party under "prt". When "rnf" gives no array,
            // Reinforces stays empty.
            var reinforces = data["rnf"].AsArray;
            if (reinforces != null)
            {
                foreach (JSONNode r in reinforces)
                {
                    var battlePartyData = new BattlePartyData(r["prt"]);
                    Reinforces.Add(battlePartyData);
                }
            }
            // Attackers under "ats" follow the same pattern: each element's "prt" node becomes one
            // entry, in array order.
            var attackers = data["ats"].AsArray;
            if (attackers != null)
            {
                foreach (JSONNode b in attackers)
                {
                    var battlePartyData = new BattlePartyData(b["prt"]);
                    Attackers.Add(battlePartyData);
                }
            }
        }

        public BattleMailType Type
        {
            get { return (BattleMailType)GetCachedInt("bid"); }
        }

        public BattleResultType ResultType
        {
            get { return (BattleResultType)GetCachedInt("rid"); }
        }

        public LocationData Location
        {
            get { return GetCached<LocationData>("lcn"); }
        }

        public BattlePartyData Attacker
        {
            get { return GetCached<BattlePartyData>("atc"); }
        }

        public BattlePartyData Defender
        {
            get { return GetCached<BattlePartyData>("def"); }
        }

        public BattleResourceData Resources
        {
            get { return GetCached<BattleResourceData>("rss"); }
        }
    }

    public class BattlePartyData : BaseData
    {
        public BattlePartyData(JSONNode data)
            : base(data)
        {
            // Units is built here from the same node and stamped with the local clock at
            // construction, not with a server receive time.
            Units = new UnitEventData(data, DateTime.Now);
        }

        public int Type
        {
            get { return GetCachedInt("pid"); }
        }

        public string MarchKey
        {
            get { return GetCachedString("mkk"); }
        }

        public UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }

        public int ReceivePower
        {
            get { return GetCachedInt("pwr"); }
        }

        public int ReceiveXp
        {
            get { return GetCachedInt("xp"); }
        }

        public int WallDefence
        {
            get { return GetCachedInt("w"); }
        }

        public UnitEventData Units { get; protected set; }

        public ArrayData<BoostData> Boosts
        {
            get { return GetCached<ArrayData<BoostData>>("bst"); }
        }

        public BattleBonusesData Bonuses
        {
            get { return GetCached<BattleBonusesData>("bns"); }
        }

        public ArrayData<PresentData> Presents
        {
            get { return GetCached<ArrayData<PresentData>>("prs"); }
        }

        public HeroData Hero
        {
            get
            {
                // Each read copies ServerFantomId into FantomId, so callers see the server value
                // in FantomId.
                var hero = GetCached<HeroData>("her");
                if (hero != null)
                {
                    hero.FantomId = hero.ServerFantomId;
                }
                return hero;
            }
        }
    }

    public class BattleResourceData : BaseData
    {
        public readonly Dictionary<ResourceType, int> Resources = new Dictionary<ResourceType, int>();

        public BattleResourceData(JSONNode data)
            : base(data)
        {
            // The node itself is expected to be an array of entries with "rid" and "v". Anything
            // that is not an array yields an empty dictionary.
            var arr = data.AsArray;
            if (arr == null)
            {
                return;
            }
            foreach (JSONNode res in arr)
            {
                // A later entry with the same "rid" overwrites an earlier one:
                // [{rid:1,v:100},{rid:1,v:50}] leaves 50 for type 1.
                Resources[(ResourceType)res["rid"].AsInt] = res["v"].AsInt;
            }
        }
    }
}
