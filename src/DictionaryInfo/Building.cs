/*
 * Holds building definitions from dictionary JSON. Building reads its attributes and indexes its
 * levels by level id. BuildingPlacement describes one slot on a city map, and CanBuild decides
 * whether a given building may go there.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

namespace DictionaryInfo
{
    public class Building
    {
        public readonly Dictionary<int, BuildingLevel> Levels = new Dictionary<int, BuildingLevel>();


        public Building(SimpleJson.JSONNode data)
        {
            Id = data["id"].AsInt;
            Name = data["name"].Value;
            PlacementType = (PlacementType) data["placementType"].AsInt;
            CityType = (CityType) data["cityType"].AsInt;
            MaxLevel = data["maxLevel"].AsInt;
            Category = (BuildingCategory) data["category"].AsInt;
            Movable = data["movable"].AsBool;
            Removable = data["removable"].AsBool;
            Singleton = data["singleton"].AsBool;
            SortId = data["sortId"].AsInt;
            Type = (BuildingType) data["buildingType"].AsInt;
            StoreIcon = (string) data["store_icon"];

            var levels = data["levels"].AsArray;
            // The "maxLevel" read above is overwritten: MaxLevel becomes the highest level id
            // found, or 0 when there are no levels. For example, level ids 1, 2 and 5 give
            // MaxLevel 5 even though there are three levels.
            MaxLevel = 0;
            for (int i = 0, count = levels.Count; i < count; i++)
            {
                var lvl = levels[(i)];
                var level = new BuildingLevel(lvl);
                // A repeated level id makes Dictionary.Add throw.
                Levels.Add(level.Id, level);
                if (level.Id > MaxLevel)
                    MaxLevel = level.Id;
            }
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public PlacementType PlacementType { get; private set; }

        public CityType CityType { get; private set; }

        public int MaxLevel { get; private set; }

        public BuildingCategory Category { get; private set; }

        public bool Movable { get; private set; }

        public bool Removable { get; private set; }

        public bool Singleton { get; private set; }

        public int SortId { get; private set; }

        public string StoreIcon { get; private set; }

        public BuildingType Type { get; private set; }
    }

    public class BuildingPlacement
    {
        public BuildingPlacement(SimpleJson.JSONNode data)
        {
            Id = data["placementId"].AsInt;
            CityType = (CityType) data["cityType"].AsInt;
            PlacementType = (PlacementType) data["placementType"].AsInt;
            BuildingId = data["buildingId"].AsInt;
            Enabled = data["enabled"].AsBool;
            // The enum name is computed once at construction and kept as a string.
            PlacementTypeString = PlacementType.ToString();
        }

        public int Id { get; private set; }

        public CityType CityType { get; private set; }

        public PlacementType PlacementType { get; private set; }

        public int BuildingId { get; private set; }

        public bool Enabled { get; private set; }

        public string PlacementTypeString { get; private set; }

        /// <summary>
        /// Checks run in order. A disabled slot rejects everything, and a null building is accepted
        /// on any enabled slot. Placement types must then match; non-fixed slots accept any
        /// building, while Fixed slots accept only the building whose id equals BuildingId. For
        /// example, an enabled Fixed slot with BuildingId 7 accepts Fixed building 7 and rejects
        /// Fixed building 8.
        /// </summary>
        public bool CanBuild(Building building)
        {
            if (!Enabled)
                return false;
            if (building == null)
                return true;
            if (building.PlacementType != PlacementType)
                return false;
            if (building.PlacementType != PlacementType.Fixed)
                return true;
            return (building.Id == BuildingId);
        }
    }
}
