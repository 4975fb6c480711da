using System;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public abstract class AwardBase
    {
        protected AwardBase(JSONNode data, string valueName)
        {
            if (data != null)
            {
                Type = (AwardType)data[data.ContainsKey("presentType") ? "presentType" : "type"].AsInt;

                if (!String.IsNullOrEmpty(valueName))
                {
                    Value = data[valueName].AsFloat;
                }
            }
        }

        public AwardType Type { get; private set; }
        public float Value { get; protected set; }

        public static AwardBase Create(JSONNode data)
        {
            var type = (AwardType)data[data.ContainsKey("presentType") ? "presentType" : "type"].AsInt;

            switch (type)
            {
                case AwardType.Item:
                    return new ItemAward(data);
                case AwardType.Material:
                    return new MaterialAward(data);
                case AwardType.Money:
                    return new MoneyAward(data);
                case AwardType.Resource:
                    return new ResourceAward(data);
                case AwardType.Unit:
                    return new UnitAward(data);
                case AwardType.Xp:
                    return new XpAward(data);
                case AwardType.VipPoint:
                    return new VipAward(data);
            }

            return null;
        }

        public abstract string GetLocalizedDescription();

        public abstract string GetIconPath();
    }
}
