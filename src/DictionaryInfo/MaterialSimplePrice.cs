/*
 * Material price whose amount is always 1, set after the base has read value. Only materialType
 * comes from JSON.
 */
using System;
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace DictionaryInfo
{
    public class MaterialSimplePrice : PriceBase
    {
        public MaterialSimplePrice(JSONNode data) : base(data)
        {
            Value = 1;
            MaterialId = data["materialType"].AsInt;
        }

        public int MaterialId { get; private set; }

        public override string ToString()
        {
            // Id 4 prints as "1 materials of 4(name)", using unknown when the material dictionary
            // lacks the id.
            return
                String.Format(
                    "{0} materials of {1}({2})",
                    Value,
                    MaterialId,
                    CoreBase.Game.Dictionary.Materials.ContainsKey(MaterialId)
                        ? CoreBase.Game.Dictionary.Materials[MaterialId].Name
                        : "unknown");
        }
    }
}
