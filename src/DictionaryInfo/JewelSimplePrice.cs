/*
 * Resource price whose amount is fixed at 1, replacing the value the base read. Only resourceId is
 * taken from JSON.
 */
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class JewelSimplePrice : PriceBase
    {
        public ResourceType ResourceType;

        public JewelSimplePrice(JSONNode data) : base(data)
        {
            Value = 1;
            ResourceType = (ResourceType)data["resourceId"].AsInt;
        }

        public float Time { get; private set; }
    }
}
