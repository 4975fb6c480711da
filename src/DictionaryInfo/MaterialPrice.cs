/*
 * Price paid in materials of a given class, read from materialType and classType, with the amount
 * taken from the base value.
 */
using System;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class MaterialPrice : PriceBase
    {
        public MaterialPrice(JSONNode data) : base(data)
        {
            MaterialId = data["materialType"].AsInt;
            Class = (MaterialClassType) data["classType"].AsInt;
        }

        public int MaterialId { get; private set; }

        public MaterialClassType Class { get; private set; }

        public override string ToString()
        {
            // Placeholder {3} takes the name argument, so value 5, id 7 and class c print as "5
            // materials of 7(name), class c". An id missing from the dictionary prints unknown as
            // the name.
            return
                String.Format(
                    "{0} materials of {1}({3}), class {2}",
                    Value,
                    MaterialId,
                    Class,
                    CoreBase.Game.Dictionary.Materials.ContainsKey(MaterialId)
                        ? CoreBase.Game.Dictionary.Materials[MaterialId].Name
                        : "unknown");
        }
    }
}
