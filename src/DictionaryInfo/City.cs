/*
 * Reads a city id and builds one Builder per entry of the "builders" array, keeping them in JSON
 * order in Builders.
 */
using System.Collections.Generic;
using SimpleJson;

namespace DictionaryInfo
{
    public class City
    {
        public readonly List<Builder> Builders = new List<Builder>();

        public City(JSONNode data)
        {
            Id = data["id"].AsInt;

            JSONArray buildersArray = data["builders"].AsArray;
            foreach (JSONNode builderData in buildersArray)
            {
                Builders.Add(new Builder(builderData));
            }
        }

        public int Id { get; private set; }
    }
}
