/*
 * Location level that adds mining speed, restore time and capacity, each read as a float, to the
 * fields the base Level parses from the same node.
 */
using SimpleJson;

namespace DictionaryInfo
{
    public class LocationLevel : Level
    {
        public LocationLevel(JSONNode data) : base(data)
        {
            MiningSpeed = data["miningSpeed"].AsFloat;
            RestoreLocationTime = data["restoreLocationTime"].AsFloat;
            Capacity = data["capacity"].AsFloat;
        }

        public float Capacity { get; private set; }

        public float RestoreLocationTime { get; private set; }

        public float MiningSpeed { get; private set; }
    }
}
