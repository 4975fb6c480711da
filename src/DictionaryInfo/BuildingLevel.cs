/*
 * Extends the base Level parse with a table of building bonuses, read from whichever JSON keys of
 * a static map are present in the level node. Most bonus types take their key's value as a float.
 * The "resourcesCapacity" array is instead split into one capacity bonus per resource. After the
 * bonuses are read, the skin asset name inherited from Level is rewritten to its "_dc" variant.
 */
using System.Collections.Generic;
using SimpleJson;
using Braredex.Vikings.Server.API.Dictionary;

namespace DictionaryInfo
{
    public class BuildingLevel : Level
    {
        /// <summary>
        /// Maps each bonus type to its JSON key. Several types share a key, such as "rate" or
        /// "capacity", so one key in the data yields an entry for every type mapped to it, all with
        /// the same value.
        /// </summary>
        private static readonly Dictionary<BuildingBonusType, string>
            _buildingUpgradeBonusTypeKeys = new Dictionary<BuildingBonusType, string>
            {
                {BuildingBonusType.ResearchSpeed, "rate"},
                {BuildingBonusType.UnitsInMarch, "unitsQuantity"},
                {BuildingBonusType.MarchesNumber, "marchesQuantity"},
                {BuildingBonusType.MaxNumberOfReinforcements, "unitsQuantity"},
                {BuildingBonusType.IncreasedRadarRange, "searchRadius"},
                {BuildingBonusType.ProtectFromResourcesRobbery, "resourcesCapacity"},
                {BuildingBonusType.ResourceCapacityWood, "resourcesCapacity1"},
                {BuildingBonusType.ResourceCapacityStone, "resourcesCapacity2"},
                {BuildingBonusType.ResourceCapacityMetal, "resourcesCapacity3"},
                {BuildingBonusType.ResourceCapacityFood, "resourcesCapacity4"},
                {BuildingBonusType.DefenceCityBonus,"defense"},
                {BuildingBonusType.CraftSpeed,"craftTimeBonus"},
                {BuildingBonusType.MaxSizeOfResourcesHelp,"sendResources"},
                {BuildingBonusType.DecreaseOfMarketFee,"taxRate"},
                {BuildingBonusType.MarchSpeedup,"marchSpeedup"},
                {BuildingBonusType.NumberOfUnitsInTraining,"trainUnits"},
                {BuildingBonusType.FoodCapacity,"capacity"},
                {BuildingBonusType.FoodProductionHour,"rate"},
                {BuildingBonusType.WoodCapacity,"capacity"},
                {BuildingBonusType.WoodProductionHour,"rate"},
                {BuildingBonusType.StoneCapacity,"capacity"},
                {BuildingBonusType.StoneProductionHour,"rate"},
                {BuildingBonusType.MetalCapacity,"capacity"},
                {BuildingBonusType.MetalProductionHour,"rate"},
                {BuildingBonusType.SilverProductionHour,"rate"},
                {BuildingBonusType.SilverCapacity,"capacity"},
                {BuildingBonusType.UnitsTrainingSpeedUp,"trainRate"},
                {BuildingBonusType.HeroXpGainBonus,"skillRate"},
                {BuildingBonusType.HeroPoints,"heroPoints"},
                {BuildingBonusType.HeroMonsterPoints,"heroMonsterPoints"},
                {BuildingBonusType.HospitalCapacity,"totalUnits"},
                {BuildingBonusType.AssaultMaxUnits,"maxUnits"},
                {BuildingBonusType.JewelryMaxQuality,"maxJewelryQuality"},
                {BuildingBonusType.JewelryGemFusingSpeed,"craftTimeBonus"}
            };

        public BuildingLevel(JSONNode data) : base(data)
        {
            Bonuses = new Dictionary<BuildingBonusType, float>();

            foreach (KeyValuePair<BuildingBonusType, string> keyValuePair in _buildingUpgradeBonusTypeKeys)
            {
                // A key absent from the level data leaves its bonus type out of Bonuses entirely,
                // rather than storing zero.
                if (!data.ContainsKey(keyValuePair.Value))
                {
                    continue;
                }

                // The value under "resourcesCapacity" is an array of key/value pairs, one per
                // resource type, unlike the plain numbers used for the other keys.
                if (keyValuePair.Key == BuildingBonusType.ProtectFromResourcesRobbery)
                {
                    JSONArray resourcesCapacityArray = data[keyValuePair.Value].AsArray;
                    if (resourcesCapacityArray == null)
                    {
                        continue;
                    }

                    int count = resourcesCapacityArray.Count;
                    for (int i = 0; i < count; i++)
                    {
                        JSONNode capacityInfo = resourcesCapacityArray[i];
                        ResourceType resType = (ResourceType)capacityInfo["key"].AsInt;
                        int capacity = capacityInfo["value"].AsInt;
                        // Resource types without a case are ignored. Silver is stored only when
                        // its capacity is above zero, while the other four are stored even at
                        // zero.
                        switch (resType)
                        {
                            case (ResourceType.Wood):
                                // Dictionary.Add throws on a repeated key. So two Wood entries in
                                // the array, or a Wood entry together with a "resourcesCapacity1"
                                // key in the same data, make the second add throw.
                                Bonuses.Add(BuildingBonusType.ResourceCapacityWood, capacity);
                                break;
                            case (ResourceType.Stone):
                                Bonuses.Add(BuildingBonusType.ResourceCapacityStone, capacity);
                                break;
                            case (ResourceType.Metal):
                                Bonuses.Add(BuildingBonusType.ResourceCapacityMetal, capacity);
                                break;
                            case (ResourceType.Food):
                                Bonuses.Add(BuildingBonusType.ResourceCapacityFood, capacity);
                                break;
                            case (ResourceType.Silver):
                                if (capacity > 0)
                                {
                                    Bonuses.Add(BuildingBonusType.ResourceCapacitySilver, capacity);
                                }
                                break;
                        }
                    }
                }
                else
                {
                    Bonuses.Add(keyValuePair.Key, data[keyValuePair.Value].AsFloat);
                }
            }

            // Inserts "_dc" before the bundle extension, turning "hall.unity3d" into
            // "hall_dc.unity3d"; every occurrence of ".unity3d" is replaced.
            if (!string.IsNullOrEmpty(Skin))
            {
                Skin = Skin.Replace(".unity3d", "_dc.unity3d");
            }
        }

        /// <summary>
        /// Holds only the bonuses whose key was found, so reading a missing bonus type through the
        /// indexer throws.
        /// </summary>
        public Dictionary<BuildingBonusType, float> Bonuses { get; protected set; }
    }
}
