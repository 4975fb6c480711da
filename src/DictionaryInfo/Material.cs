/*
 * Reads a material's id, name and icon, then parses each entry of "levels" into a MaterialLevel
 * stored by its level id.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class Material
    {
        public int MaterialId { get; private set; }
        public string Icon { get; private set; }
        public string Name { get; private set; }

        public Dictionary<int, MaterialLevel> Levels = new Dictionary<int, MaterialLevel>();

        public Material(JSONNode data)
        {
            MaterialId = data["_id"].AsInt;
            Name = data["name"].Value;
            Icon = data["icon"].Value;

            JSONArray levelsArray = data["levels"].AsArray;
            // With no "levels" array, the material keeps an empty Levels table.
            if (levelsArray == null)
            {
                return;
            }

            foreach (JSONNode levelNode in levelsArray)
            {
                MaterialLevel ml = new MaterialLevel(levelNode);
                // Uses indexer assignment, so a later level with the same id replaces an earlier
                // one instead of throwing.
                Levels[ml.Id] = ml;
            }
        }
    }
}
