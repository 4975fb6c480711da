/*
 * Builds a jewel definition from a key/value JSON entry whose payload sits under v. Boosts are
 * grouped by material class, and levels are stored by their own id; each level's icon and costs
 * are then read through that table. JewelAmount reads per-class slot counts from an entry of the
 * same shape, with the class under k. JewelBoost holds one boost value for a character type.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class Jewel
    {
        private string _name;
        public readonly Dictionary<int, JewelLevel> JewelLevels = new Dictionary<int, JewelLevel>();
        public readonly Dictionary<MaterialClassType, List<JewelBoost>> JewelsBoosts = new Dictionary<MaterialClassType, List<JewelBoost>>();

        public Jewel(JSONNode data)
        {
            Id = data["v"]["_id"].AsInt;
            Icon = (string) data["v"]["icon"];

            // Boosts are bucketed by class, and the first boost of a class creates its list, so
            // each list keeps the JSON order of its boosts.
            JSONArray dataArray = data["v"]["boosts"].AsArray;
            foreach (JSONNode jewelBoostNode in dataArray)
            {
                var jewelBoost = new JewelBoost(jewelBoostNode);
                if (!JewelsBoosts.ContainsKey(jewelBoost.ClassType))
                {
                    JewelsBoosts.Add(jewelBoost.ClassType, new List<JewelBoost>());
                }
                JewelsBoosts[jewelBoost.ClassType].Add(jewelBoost);
            }

            dataArray = data["v"]["levels"].AsArray;
            foreach (JSONNode levelData in dataArray)
            {
                // Each levels element is itself indexed, and only its second element (index 1)
                // holds the level data. The first element is not read.
                JSONNode jewelLevelData = levelData[1];
                var jewelLevel = new JewelLevel(jewelLevelData);
                // The first level with a given _id is kept. Later duplicates are still built but
                // are dropped.
                if (!JewelLevels.ContainsKey(jewelLevelData["_id"].AsInt))
                {
                    JewelLevels[jewelLevelData["_id"].AsInt] = jewelLevel;
                }
            }
        }

        public int Id { get; private set; }

        public string Name
        {
            get
            {
                // The name is looked up by Id on first read and cached. An empty result is looked
                // up again on the next read.
                if (String.IsNullOrEmpty(_name))
                {
                    _name = (string) Language.Jewellery_Dialog.StoneName[Id];
                }
                return _name;
            }
        }

        public float Time { get; private set; }

        public string Icon { get; private set; }

        public Obtains Obtains { get; private set; }

        public string GetIconByLevel(int level)
        {
            // Throws KeyNotFoundException for a level missing from JewelLevels. A null icon is
            // returned as an empty string.
            return string.IsNullOrEmpty(JewelLevels[level].Icon) ? string.Empty : JewelLevels[level].Icon;
        }

        public Obtains GetObtainsByLevel(int level)
        {
            return JewelLevels[level].Obtains;
        }
    }

    public class JewelAmount
    {
        public JewelAmount(JSONNode data)
        {
            StoneSlotCount = data["v"]["stoneSlotCount"].AsInt;
            RuneSlotCount = data["v"]["runeSlotCount"].AsInt;
            ClassType = (MaterialClassType)data["k"].AsInt;
        }

        public int StoneSlotCount { get; private set; }

        public int RuneSlotCount { get; private set; }

        public MaterialClassType ClassType { get; private set; }
    }
}

public class JewelBoost
{
    public JewelBoost(JSONNode data)
    {
        Type = (CharacterType) data["_id"].AsInt;
        Value = data["value"].AsFloat;
        ClassType = (MaterialClassType) data["classType"].AsInt;
    }

    public CharacterType Type { get; private set; }
    public float Value { get; private set; }
    public MaterialClassType ClassType { get; private set; }
}
