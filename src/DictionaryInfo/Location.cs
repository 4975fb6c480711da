/*
 * Builds a map location type whose levels are keyed by level id. A later level with the same id
 * replaces an earlier one.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class Location
    {
        public Dictionary<int, LocationLevel> Levels = new Dictionary<int, LocationLevel>();

        public string EmptyLocationIcon;

        public Location(JSONNode data)
        {
            Type = (LocationType) data["locationType"].AsInt;
            Name = data["name"].Value;

            JSONArray levels = data["levels"].AsArray;

            // Without a levels array the constructor stops here and Levels stays empty. An empty
            // array instead records the entry's icon as EmptyLocationIcon.
            if (levels == null) return;
            if (levels.Count <= 0) EmptyLocationIcon = (string) data["icon"];

            foreach (JSONNode levelData in levels)
            {
                var location = new LocationLevel(levelData);
                Levels[location.Id] = location;
            }
        }

        public LocationType Type { get; private set; }
        public string Name { get; private set; }
    }
}
