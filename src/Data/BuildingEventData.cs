/*
 * Turns a building socket event into a list of BuildingData, each stamped with the event's receive
 * time and city id.
 */
using System.Collections.Generic;
using Server;
using SimpleJson;

namespace Data
{
    public class BuildingEventData
    {
        public readonly List<BuildingData> List = new List<BuildingData>();
        
        public int CityId { get; private set; }

        public BuildingEventData(SocketEventData data)
        {
            CityId = data.GetInt("cid");

            // The array may come under "blq", "bld" or "drq"; the first one present is used, and
            // if none is present the list stays empty.
            JSONArray array = data.GetArray("blq");
            if (array == null)
                array = data.GetArray("bld");

            if (array == null)
                array = data.GetArray("drq");

            if (array == null)
                return;

            foreach (JSONNode node in array)
            {
                BuildingData building = new BuildingData(node, data.ReceiveTime);
                // The city id is copied onto each item so that Building can fall back to the city
                // lookup when an item's id is 0.
                building.CityId = CityId;
                List.Add(building);
            }
        }
    }
}
