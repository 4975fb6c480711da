/*
 * Exposes one building from a server message as a timed record: fields are read lazily from its
 * JSON, and the timer is keyed by the "ckk" queue key. The static building definition is looked up
 * in the game dictionary, and the current level's data comes from that definition.
 */
using System;
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace Data
{
    public class BuildingData : Data.TimerData
    {
        public BuildingData(JSONNode data, DateTime receiveTime) : base(data, receiveTime)
        {
        }

        public int Id => GetCachedInt("bid");

        public string Key => GetCachedString("bkk");

        public int Level => GetCachedInt("l");

        public int PlacementId => GetCachedInt("pid");

        public int Rotation => GetCachedInt("r");

        public string QueueKey => GetCachedString("ckk");

        public override string TimerKey => QueueKey;

        public string DestroyKey => GetCachedString("dkk");

        /// <summary>
        /// A nonzero id is looked up directly in the dictionary; the result is null if the
        /// dictionary or its building table is not loaded or the id is absent. With id 0, the
        /// definition is taken from the city's stored building with the same key, found through
        /// CityId.
        /// </summary>
        public DictionaryInfo.Building Building
        {
            get
            {
                if (Id != 0)
                {
                    if (CoreBase.Game.Dictionary == null || CoreBase.Game.Dictionary.Buildings == null)
                    {
                        return null;
                    }

                    DictionaryInfo.Building building;
                    return CoreBase.Game.Dictionary.Buildings.TryGetValue(Id, out building) ? building : null;
                }

                BuildingData cityBuilding = DataHelper.GetBuildingData(Key, CityId);
                return cityBuilding != null ? cityBuilding.Building : null;
            }
        }

        /// <summary>
        /// Null when there is no definition or it has no entry for this level.
        /// </summary>
        public DictionaryInfo.BuildingLevel CurrentLevelBuilding
        {
            get
            {
                DictionaryInfo.Building building = Building;
                if (building == null)
                    return null;

                return building.Levels.ContainsKey(Level) ? building.Levels[Level] : null;
            }
        }
    }
}
