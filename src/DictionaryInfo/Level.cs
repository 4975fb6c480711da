/*
 * Reads one level of a leveled dictionary entry: id, xp, power, points, an optional search radius,
 * icon, skin and costs, plus two kinds of presents. Money comes from the flat presents list, while
 * presentsContainer yields typed building presents. LocationLevel and ResearchLevel extend it with
 * their own fields.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class Level
    {
        public readonly List<BuildingLevelPresent> BuildingPresents;

        public Level(JSONNode data)
        {
            // Accepts either levelId or id, and prefers levelId when that key is present.
            Id = data.ContainsKey("levelId") ? data["levelId"].AsInt : data["id"].AsInt;
            Xp = data["xp"].AsInt;
            Power = data["power"].AsInt;
            Points = data["points"].AsInt;

            // SearchRadius stays 0 when the key is absent.
            if (data["searchRadius"] != null) SearchRadius = data["searchRadius"].AsInt;
            Icon = (string) data["icon"];
            Skin = (string) data["skin"];

            // Obtains is null when the node has no obtains data.
            Obtains = Obtains.Parse(data);

            #region Presents

            JSONNode presents = data["presents"];
            if (presents != null)
            {
                JSONArray presentsDictionary = presents.AsArray;
                for (int j = 0, l = presentsDictionary.Count; j < l; j++)
                {
                    JSONNode present = presentsDictionary[j];
                    // Only money presents are read here. When several appear, each overwrites
                    // Money, so the last amount is kept.
                    if (present["presentType"].AsInt == (int) PresentType.MoneyPresent)
                    {
                        Money = present["money"].AsInt;
                    }
                }
            }

            JSONNode presentsContainer = data["presentsContainer"];
            // BuildingPresents stays null unless presentsContainer has a presents key, so readers
            // must check for null.
            if (presentsContainer != null && presentsContainer.ContainsKey("presents"))
            {
                BuildingPresents = new List<BuildingLevelPresent>();
                JSONArray presentsDictionary = presentsContainer["presents"].AsArray;
                for (int j = 0, l = presentsDictionary.Count; j < l; j++)
                {
                    JSONNode present = presentsDictionary[j];

                    BuildingPresents.Add(new BuildingLevelPresent((PresentType) present["presentType"].AsInt,
                        present["itemId"].AsInt, present["count"].AsInt));
                }
            }
            #endregion
        }

        public int Id { get; protected set; }

        public int Xp { get; protected set; }

        public Obtains Obtains { get; protected set; }

        public int Power { get; protected set; }

        public int Money { get; protected set; }

        public int Points { get; protected set; }

        public int SearchRadius { get; protected set; }

        public string Skin { get; protected set; }

        public string Icon { get; protected set; }

        public class Fraction
        {
            public string Skin;
            public string Icon;
        }
    }
}
