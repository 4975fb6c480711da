/*
 * Parses quest definitions and related cost data. QuestBase.Create reads questType and builds the
 * matching subclass. Each subclass first runs the QuestBase constructor, then adds the fields its
 * quest kind needs. The base constructor reads the shared fields, turns power and presents into
 * awards, and collects prerequisite quest ids. RecoveryUnitObtainsData totals the resource cost of
 * recovering a number of units from the virtual prices in a unit's lazaret costs.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    /// <summary>
    /// Build quest that adds a building type and a building id.
    /// </summary>
    public class BuildQuest : QuestBase
    {
        public BuildQuest(JSONNode data) : base(data)
        {
            Building = (BuildingType) data["BuildingType"].AsInt;
            BuildingId = data["buildingId"].AsInt;
        }

        public BuildingType Building { get; private set; }

        public int BuildingId { get; private set; }
    }

    public class MultiUpgrade : QuestBase
    {
        /// <summary>
        /// Multi-upgrade quest keyed by building id and building level.
        /// </summary>
        public MultiUpgrade(JSONNode data) : base(data)
        {
            BuildingId = data["buildingId"].AsInt;
            BuildingLevel = data["buildingLevel"].AsInt;
        }

        public int BuildingId { get; private set; }

        public int BuildingLevel { get; private set; }
    }

    public class QuestBase
    {
        public readonly List<AwardBase> Awards = new List<AwardBase>();
        public readonly List<int> RequirementQuests = new List<int>();

        public QuestBase(JSONNode data)
        {
            Id = data["_id"].AsInt;
            SortId = data["sortId"].AsInt;
            RecommendedSortId = data["recommendedSortId"].AsInt;
            Category = (QuestCategory) data["category"].AsInt;
            Type = (QuestType) data["questType"].AsInt;

            Power = data["power"].AsInt;
            Value = data["value"].AsInt;
            Enabled = data["isEnabled"].AsBool;
            Name = data["name"].Value;
            Icon = data["icon"].Value;

            // Power is added ahead of any presents. A quest with power 100 and two presents
            // therefore has three awards, with the power award first.
            if (Power > 0) Awards.Add(new PowerAward(Power));

            // Presents whose type AwardBase.Create does not map come back null and are skipped.
            if (data.ContainsKey("presents"))
            {
                var presents = data["presents"].AsArray;
                for (int j = 0, l = presents.Count; j < l; j++)
                {
                    JSONNode present = presents[j];
                    var award = AwardBase.Create(present);
                    if (award != null)
                        Awards.Add(award);
                }
            }

            // Prerequisite quest ids are kept in JSON order, and duplicates are not removed.
            if (data.ContainsKey("requiredQuestIds"))
            {
                var requiredQuestIds = data["requiredQuestIds"].AsArray;
                for (int j = 0, l = requiredQuestIds.Count; j < l; j++)
                {
                    JSONNode questId = requiredQuestIds[j];
                    RequirementQuests.Add(questId.AsInt);
                }
            }
        }

        public int Id { get; private set; }

        public int SortId { get; private set; }

        public int RecommendedSortId { get; private set; }

        public QuestCategory Category { get; private set; }

        public QuestType Type { get; private set; }

        public int Value { get; private set; }

        public string Icon { get; private set; }

        public int Power { get; private set; }

        public bool Enabled { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// TaskComplete and any unlisted type both produce a plain QuestBase, which carries only
        /// the shared fields.
        /// </summary>
        public static QuestBase Create(JSONNode data)
        {
            var type = (QuestType) data["questType"].AsInt;
            switch (type)
            {
                case QuestType.Train:
                    return new TrainQuest(data);
                case QuestType.BuildingBuild:
                    return new BuildQuest(data);
                case QuestType.BuildingUpgrade:
                    return new UpgradeQuest(data);
                case QuestType.BuildingMultiUpgrade:
                    return new MultiUpgrade(data);
                case QuestType.TaskComplete:
                    return new QuestBase(data);
                case QuestType.ResearchLevel:
                    return new ResearchQuest(data);
                case QuestType.ResourceProduction:
                    return new ResourceProductionQuest(data);
                default:
                    return new QuestBase(data);
            }
        }
    }

    public class ResearchQuest : QuestBase
    {
        /// <summary>
        /// Research quest that adds a research type.
        /// </summary>
        public ResearchQuest(JSONNode data) : base(data)
        {
            Research = (ResearchType) data["researchType"].AsInt;
        }

        public ResearchType Research { get; private set; }
    }

    public class ResourceProductionQuest : QuestBase
    {
        public ResourceProductionQuest(JSONNode data) : base(data)
        {
            Resource = (ResourceType) data["resourceType"].AsInt;
        }

        public ResourceType Resource { get; private set; }
    }

    public class TrainQuest : QuestBase
    {
        public TrainQuest(JSONNode data) : base(data)
        {
            Unit = (UnitId) data["unitId"].AsInt;
        }

        public UnitId Unit { get; private set; }
    }

    public class UpgradeQuest : QuestBase
    {
        /// <summary>
        /// Upgrade quest that targets a building type only, with no building id.
        /// </summary>
        public UpgradeQuest(JSONNode data) : base(data)
        {
            Building = (BuildingType) data["buildingType"].AsInt;
        }

        public BuildingType Building { get; private set; }
    }

    /// <summary>
    /// Cost of recovering count units, stored as a total amount per resource type.
    /// </summary>
    public class RecoveryUnitObtainsData
    {
        public RecoveryUnitObtainsData(Unit recoverUnit, int count)
        {
            Count = count;
            Resources = new Dictionary<ResourceType, long>();

            // With no lazaret costs, no virtual condition or no virtual prices, Resources stays an
            // empty dictionary.
            if (recoverUnit.LazaretCosts == null || recoverUnit.LazaretCosts.Virtual == null || recoverUnit.LazaretCosts.Virtual.Prices.Count == 0) return;
            Resources = GetResources(recoverUnit.LazaretCosts.Virtual.Prices, count);
        }

        public Dictionary<ResourceType, long> Resources { get; private set; }

        public int Count { get; private set; }

        /// <summary>
        /// Sums per resource: each resource price's value is multiplied by count, so a 50-wood
        /// price with count 3 gives wood 150. Prices of other types, and resource-typed prices that
        /// are not ResourcePrice objects, are skipped.
        /// </summary>
        public static Dictionary<ResourceType, long> GetResources(List<PriceBase> prices, int count)
        {
            var res = new Dictionary<ResourceType, long>();

            foreach (PriceBase price in prices)
            {
                if (price.Type != PriceType.Resource) continue;
                var resourcePrice = price as ResourcePrice;
                if (resourcePrice == null) continue;
                // A second price for the same resource logs an error and then replaces the first,
                // so only the last amount survives.
                if (res.ContainsKey(resourcePrice.ResourceType))
                {
                    CoreBase.LogError("Same resource already exist: {0}", resourcePrice.ResourceType);
                }
                // Value is long, so the product is computed in long arithmetic.
                res[resourcePrice.ResourceType] = resourcePrice.Value*count;
            }

            return res;
        }
    }
}
