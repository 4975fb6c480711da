/*
 * Reads a city boost skin: its id, its preview, model and category icon strings, and a table
 * mapping each boost type number to its boost value.
 */
using SimpleJson;
using System.Collections.Generic;

namespace DictionaryInfo
{
    public class CityBoostSkin
    {
        public CityBoostSkin(JSONNode json)
        {
            Id = json["id"].AsInt;
            Preview = (string)json["preview"];
            Model = (string)json["model"];
            CategoryIcon = (string)json["categoryIcon"];

            Boosts = new Dictionary<int, double>();
            var count = json["boosts"].AsArray.Count;
            var boosts = json["boosts"].AsArray;
            for (var i = 0; i < count; i++)
                Boosts.Add(boosts[i]["boostType"].AsInt, boosts[i]["boostValue"].AsDouble);
        }

        public int Id { get; set; }
        public string Preview { get; set; }
        public string Model { get; set; }
        public string CategoryIcon { get; set; }
        public Dictionary<int, double> Boosts { get; set; }
    }
}
