/*
 * Requirement that carries a skill id and a level, both read after the base reads the requirement
 * type.
 */
using SimpleJson;

namespace DictionaryInfo
{
    public class HeroSkillRequirement : RequirementBase
    {
        public HeroSkillRequirement(JSONNode data) : base(data)
        {
            SkillId = data["skillId"].AsInt;
            Level = data["level"].AsInt;
        }

        public int SkillId { get; set; }

        public int Level { get; private set; }
    }
}
