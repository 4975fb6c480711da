/*
 * Material award: the amount comes from count, and the material comes from materialType and
 * classType. The label and icon are looked up by material id alone, so the class does not affect
 * them.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class MaterialAward : AwardBase
    {
        public MaterialAward(JSONNode data)  : base(data, "count")
        {
            MaterialId = data["materialType"].AsInt;
            MaterialClass = (MaterialClassType)data["classType"].AsInt;
        }

        public int MaterialId { get; private set; }
        public MaterialClassType MaterialClass { get; private set; }

        public override string GetLocalizedDescription()
        {
            return (string) Language.Materials.Name[MaterialId];
        }

        public override string GetIconPath()
        {
            return CoreBase.Game.Dictionary.Materials[MaterialId].Icon;
        }
    }
}
