/*
 * Adds the material class, read from "materialClass", to the fields the base Level parses from the
 * same node.
 */
using SimpleJson;
using Braredex.Vikings.Server.API.Dictionary;

namespace DictionaryInfo
{
    public class MaterialLevel : Level
    {
        public MaterialLevel(JSONNode data) : base(data)
        {
            Class = (MaterialClassType)data["materialClass"].AsInt;
        }

        public MaterialClassType Class { get; private set; }
    }
}
