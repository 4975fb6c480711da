/*
 * Builds a research definition whose levels are keyed by level id, and tracks the highest id as
 * MaxLevel. ResearchLevel adds a float value to the shared Level fields.
 */
using System.Collections.Generic;
using System.Linq;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class Research
    {
        public readonly Dictionary<int, ResearchLevel> Levels = new Dictionary<int, ResearchLevel>();

        public Research(JSONNode node)
        {
            Type = (ResearchType) node["researchType"].AsInt;
            Enabled = node["enabled"].AsBool;
            Name = node["name"].Value;
            Icon = node["icon"].Value;

            Class = (ResearchClass) node["researchClass"].AsInt;

            JSONArray levels = node["levels"].AsArray;
            // Levels are stored by their own Id rather than by array position, and a repeated id
            // replaces the earlier level.
            for (int i = 0, l = levels.Count; i < l; i++)
            {
                var level = new ResearchLevel(levels[i]);
                Levels[level.Id] = level;
                // MaxLevel starts at 0, so levels 1 to 5 give 5 and an empty array leaves 0.
                MaxLevel = System.Math.Max(MaxLevel, level.Id);
            }
        }
        
        public ResearchType Type { get; private set; }
        public bool Enabled { get; private set; }
        public string Name { get; private set; }
        public string Icon { get; private set; }
        public ResearchClass Class { get; private set; }
        public int MaxLevel { get; private set; }
    }

    public class ResearchLevel : Level
    {
        public ResearchLevel(JSONNode data) : base(data)
        {
            Value = data["value"].AsFloat;
        }

        public float Value { get; private set; }
    }
}
