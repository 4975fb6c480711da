/*
 * Root of the requirement types. Its protected constructor reads the requirement kind from the
 * type key.
 */
using SimpleJson;

namespace DictionaryInfo
{
    public class RequirementBase
    {
        protected RequirementBase(JSONNode data)
        {
            Type = (RequirementType) data["type"].AsInt;
        }

        public RequirementType Type { get; private set; }
    }
}
