/*
 * Resource price whose type comes from resourceType or, when that reads 0, from resourceId.
 */
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class ResourcePrice : PriceBase
    {
        public ResourcePrice(JSONNode data) : base(data)
        {
            // For example, resourceType 0 with resourceId 3 gives type 3, while a nonzero
            // resourceType is used even when resourceId is set.
            ResourceType = (ResourceType) (data["resourceType"].AsInt == 0
                ? data["resourceId"].AsInt
                : data["resourceType"].AsInt);
        }

        public ResourceType ResourceType { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} resourse of {1}", Value, ResourceType);
        }
    }
}
