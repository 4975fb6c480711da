/*
 * Builds a read-only record of one unit's stats and asset names from a JSON node. Integer fields
 * are cast to the API's enum types, and the rest are read as numbers, strings or booleans. The
 * properties are set only in the constructor. The display name is not part of the data: it is read
 * from a language table, indexed by the unit id, on first access and then cached.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class Unit
    {
        /// <summary>
        /// Holds the cached name. An empty name counts as not cached, so an empty table entry is
        /// looked up again on every access.
        /// </summary>
        private string _name; // for optimization

        public Unit(JSONNode data)
        {
            // Each enum is a plain cast of the integer, so a number with no matching member still
            // yields a value of that enum type.
            Id = (UnitId) data["unitId"].AsInt;
            Class = (UnitClass) data["unitClass"].AsInt;
            Type = (UnitType) data["unitType"].AsInt;
            Accessory = (UnitAccessory)data["accessory"].AsInt;
            Tier = (UnitTier) data["tier"].AsInt;
            SortId = data["sortId"].AsInt;
            CityType = (CityType) data["cityType"].AsInt;
            UpkeepResourceType = (ResourceType) data["upkeepResourceType"].AsInt;
            Upkeep = data["upkeep"].AsFloat;
            Attack = data["attack"].AsFloat;
            Health = data["health"].AsFloat;
            Defence = data["defence"].AsFloat;
            Capacity = data["capacity"].AsFloat;
            Speed = data["speed"].AsFloat;
            AttackClient = data["attackClient"].AsInt;
            HealthClient = data["healthClient"].AsInt;
            // The JSON key here is spelled defenseClient, not the way the property name spells it.
            DefenceClient = data["defenseClient"].AsInt;
            SpeedClient = data["speedClient"].AsFloat;
            Skin = (string)data["skin"];
            Icon = (string)data["icon"];
            RoundIcon = (string)data["round_icon"];
            Enabled = data["enabled"].AsBool;
            Xp = data["xp"].AsInt;
            Power = data["power"].AsInt;

            // Both cost lists come from the same node, each under its own key.
            Obtains = Obtains.Parse(data, "obtainsContainer");
            LazaretCosts = Obtains.Parse(data, "lazaretCosts");
        }

        public UnitId Id { get; private set; }

        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                {
                    _name = (string) Language.Units.Name[(int) Id];
                }
                return _name;
            }
        }

        public UnitClass Class { get; private set; }
        public UnitType Type { get; private set; }
        public UnitAccessory Accessory { get; private set; }
        public UnitTier Tier { get; private set; }
        public int SortId { get; private set; }
        public CityType CityType { get; private set; }
        public ResourceType UpkeepResourceType { get; private set; }
        public float Upkeep { get; private set; }
        public float Attack { get; private set; }
        public int AttackClient { get; private set; }
        public float Health { get; private set; }
        public int HealthClient { get; private set; }
        public float Defence { get; private set; }
        public int DefenceClient { get; private set; }
        public float Capacity { get; private set; }
        public float Speed { get; private set; }
        public float SpeedClient { get; private set; }
        public string Icon { get; private set; }
        public string RoundIcon { get; private set; }
        public string Skin { get; private set; }
        public bool Enabled { get; private set; }
        public int Xp { get; private set; }
        public int Power{ get; private set; }
        
        public Obtains Obtains { get; private set; }
        public Obtains LazaretCosts { get; private set; }

        /// <summary>
        /// A plain nested holder of icon and skin names; Unit itself never creates or fills one.
        /// </summary>
        public class Fraction
        {
            public string Icon;
            public string LargeIcon;
            public string Skin;
        }
    }
}
