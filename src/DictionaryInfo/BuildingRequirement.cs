/*
 * Building prerequisite: the base reads the requirement type, then this reads the city type,
 * building id, building type and level.
 */
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class BuildingRequirement : RequirementBase
    {
        public BuildingRequirement(JSONNode data) : base(data)
        {
            CityType = (CityType) data["cityType"].AsInt;
            BuildingId = data["buildingId"].AsInt;
            BuildingType = (BuildingType) data["buildingType"].AsInt;
            Level = data["level"].AsInt;
        }

        public CityType CityType { get; private set; }

        public int BuildingId { get; private set; }

        public BuildingType BuildingType { get; private set; }

        public int Level { get; private set; }
    }
}
