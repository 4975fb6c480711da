/*
 * Resource award: the amount comes from value and the kind from resourceType. The icon path is
 * resolved by client settings for that kind.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class ResourceAward : AwardBase
    {
        public ResourceAward(JSONNode data) : base(data, "value")
        {
            Resource = (ResourceType)data["resourceType"].AsInt;
        }

        public ResourceType Resource { get; private set; }

        public override string GetLocalizedDescription()
        {
            // Only wood, stone, metal, food and silver have labels. Any other resource type falls
            // through to an empty string.
            switch (Resource)
            {
                case ResourceType.Wood:
                    return Language.Common.Wood;
                case ResourceType.Stone:
                    return Language.Common.Stone;
                case ResourceType.Metal:
                    return Language.Common.Metal;
                case ResourceType.Food:
                    return Language.Common.Food;
                case ResourceType.Silver:
                    return Language.Common.Silver;
            }
            
            return string.Empty;
        }

        public override string GetIconPath()
        {
            // Unlike the label, the icon lookup is passed every resource type.
            return CoreBase.Game.Dictionary.ClientSettings.GetResourceIconPath(Resource);
        }
    }
}
