/*
 * Holds client display settings read from the "clientSettings" node of a dictionary JSON. These
 * are reward icon paths, a max resource location level string, a promo illustration, a max
 * building level and an icon path for each resource type. Parse must run before the getters return
 * anything; until then the strings are null and MaxBuildingLevel is 0. Missing required entries
 * become empty strings and are logged as errors, while optional ones keep their earlier value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJson;
using Braredex.Vikings.Server.API.Dictionary;

namespace DictionaryInfo
{
    public class ClientSettings
    {
        /// <summary>
        /// Filled by ParseClientSettings with one path for each ResourceType except Null, empty
        /// where the JSON had none.
        /// </summary>
        private readonly Dictionary<ResourceType, string> _resourceIconPaths = new Dictionary<ResourceType, string>();

        public ClientSettings()
        {
        }

        public void Parse(JSONNode json)
        {
            var clientSettingsNode = json["clientSettings"];
            ParseClientSettings(clientSettingsNode);
        }

        public string PromoAwardIllustration { get; private set; }
        public string MoneyIconPath { get; private set; }
        public string VipPointsIconPath { get; private set; }
        public string MaxResiurceLocationLevel { get; private set; }
        public string XpIconPath { get; private set; }
        public string PowerIconPath { get; private set; }
        public int MaxBuildingLevel { get; private set; }

        /// <summary>
        /// Returns null for a type not in the table, such as ResourceType.Null, or for any type
        /// before Parse has run. An empty string means the type was expected but missing from the
        /// JSON.
        /// </summary>
        public string GetResourceIconPath(ResourceType resourceType)
        {
            string result;
            _resourceIconPaths.TryGetValue(resourceType, out result);
            return result;
        }

        private void ParseClientSettings(JSONNode json)
        {
            // Reward icon paths are required: each missing key sets its property to an empty
            // string and logs an error, and parsing continues.
            var questRewardNode = json["QuestReward"];

            if (questRewardNode.ContainsKey("VipPoint"))
            {
                VipPointsIconPath = (string)questRewardNode["VipPoint"];
            }
            else
            {
                VipPointsIconPath = string.Empty;
                Debug.LogError(string.Format("Error during parsing dictionary client settings: item with name '{0}' not exists in '{1}' node!!",
                    "VipPoint", "QuestReward"));
            }

            if (questRewardNode.ContainsKey("Money"))
            {
                MoneyIconPath = (string)questRewardNode["Money"];
            }
            else
            {
                MoneyIconPath = string.Empty;
                Debug.LogError(string.Format("Error during parsing dictionary client settings: item with name '{0}' not exists in '{1}' node!!",
                    "Money", "QuestReward"));
            }

            if (questRewardNode.ContainsKey("Xp"))
            {
                XpIconPath = (string)questRewardNode["Xp"];
            }
            else
            {
                XpIconPath = string.Empty;
                Debug.LogError(string.Format("Error during parsing dictionary client settings: item with name '{0}' not exists in '{1}' node!!",
                    "Xp", "QuestReward"));
            }

            if (questRewardNode.ContainsKey("Power"))
            {
                PowerIconPath = (string)questRewardNode["Power"];
            }
            else
            {
                PowerIconPath = string.Empty;
                Debug.LogError(string.Format("Error during parsing dictionary client settings: item with name '{0}' not exists in '{1}' node!!",
                    "Power", "QuestReward"));
            }

            var jsonOutdoorConst = json["OutdoorConst"];

            if (jsonOutdoorConst.ContainsKey("MaxResourceLocationLevel"))
            {
                MaxResiurceLocationLevel = (string)jsonOutdoorConst["MaxResourceLocationLevel"];
            }
            else
            {
                MaxResiurceLocationLevel = string.Empty;
                Debug.LogError(string.Format("Error during parsing dictionary client settings: item with name '{0}' not exists in '{1}' node!!",
                    "MaxResourceLocationLevel", "OutdoorConst"));
            }

            // The promo code and max-level nodes are optional: when the node or key is absent, the
            // property keeps its current value and no error is logged.
            JSONNode jsonPromoCode = json["PromoCode"];
            if (jsonPromoCode != null && jsonPromoCode.ContainsKey("Illustration1"))
            {
                PromoAwardIllustration = (string)jsonPromoCode["Illustration1"];
            }

            JSONNode jsonMaxLevelBuildings = json["MaxLevelBuildings"];
            if (jsonMaxLevelBuildings != null && jsonMaxLevelBuildings.ContainsKey("MaxLevel"))
            {
                MaxBuildingLevel = jsonMaxLevelBuildings["MaxLevel"].AsInt;
            }

            // Cleared first because Add throws on an existing key, so a second Parse would
            // otherwise fail on the first resource.
            _resourceIconPaths.Clear();

            foreach (ResourceType value in Enum.GetValues(typeof(ResourceType)))
            {
                if (value == ResourceType.Null)
                {
                    continue;
                }

                // The enum member name is the JSON key, so ResourceType.Wood is read from "Wood"
                // under "QuestReward".
                var resourceNme = value.ToString();
                var iconPath = string.Empty;
                if (questRewardNode.ContainsKey(resourceNme))
                {
                    iconPath = (string)questRewardNode[resourceNme];
                }
                else
                {
                    Debug.LogError(string.Format("Error during parsing dictionary client settings: item with name '{0}' not exists in '{1}' node!!",
                        resourceNme, "QuestReward"));
                }

                _resourceIconPaths.Add(value, iconPath);
            }
        }
    }
}
