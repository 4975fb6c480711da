/*
 * Requirement that names a research type and a level, both read after the base reads the
 * requirement type.
 */
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class ResearchRequirement : RequirementBase
    {
        public ResearchRequirement(JSONNode data) : base(data)
        {
            ResearchType = (ResearchType) data["researchType"].AsInt;
            Level = data["level"].AsInt;
        }

        public ResearchType ResearchType { get; private set; }

        public int Level { get; private set; }
    }
}
