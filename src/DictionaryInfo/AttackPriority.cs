/*
 * Reads one unit type's attack priorities from dictionary JSON. Each entry of "advances" becomes
 * an AttackPriorityData keyed by its unit type "k", with value "v".
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

namespace DictionaryInfo
{
    public class AttackPriority
    {
        public AttackPriority(SimpleJson.JSONNode data)
        {
            Type = (UnitType) data["_id"].AsInt;
            // List is created only when this check passes and stays null otherwise; a repeated "k"
            // makes Dictionary.Add throw.
            if (data["advances"] != null)
            {
                List = new Dictionary<UnitType, AttackPriorityData>();
                foreach (SimpleJson.JSONNode advance in data["advances"].AsArray)
                {
                    var dataAdv = new AttackPriorityData(advance["k"].AsInt, advance["v"].AsInt);
                    List.Add(dataAdv.Type, dataAdv);
                }
            }
        }

        public UnitType Type { get; private set; }

        public Dictionary<UnitType, AttackPriorityData> List { get; private set; }
    }

    public class AttackPriorityData
    {
        public AttackPriorityData(int type, int value)
        {
            Type = (UnitType) type;
            Value = value;
        }

        public UnitType Type { get; private set; }

        public int Value { get; private set; }
    }
}
