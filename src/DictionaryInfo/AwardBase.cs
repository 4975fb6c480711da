/*
 * Turns present entries from dictionary JSON into award objects. Create reads the present type
 * from presentType, or from type when that key is absent, and builds the matching subclass. Each
 * subclass passes the name of its amount key to this constructor, which repeats the type lookup
 * and stores the amount as Value. Subclasses supply the localized label and the icon path.
 */
using System;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public abstract class AwardBase
    {
        /// <summary>
        /// Null data is accepted and leaves Type and Value at their defaults. An empty valueName
        /// skips the amount read, so Value stays 0 until a subclass sets it.
        /// </summary>
        protected AwardBase(JSONNode data, string valueName)
        {
            if (data != null)
            {
                Type = (PresentType)data[data.ContainsKey("presentType") ? "presentType" : "type"].AsInt;

                if (!String.IsNullOrEmpty(valueName))
                {
                    Value = data[valueName].AsFloat;
                }
            }
        }

        public PresentType Type { get; private set; }
        public float Value { get; protected set; }

        public static AwardBase Create(JSONNode data)
        {
            var type = (PresentType)data[data.ContainsKey("presentType") ? "presentType" : "type"].AsInt;

            switch (type)
            {
                case PresentType.Item:
                    return new ItemAward(data);
                case PresentType.Material:
                    return new MaterialAward(data);
                case PresentType.Money:
                    return new MoneyAward(data);
                case PresentType.Resource:
                    return new ResourceAward(data);
                case PresentType.Unit:
                    return new UnitAward(data);
                case PresentType.Xp:
                    return new XpAward(data);
                case PresentType.VipPoint:
                    return new VipAward(data);
            }

            // Any present type without a case above yields null, so callers must check the result.
            return null;
        }

        public abstract string GetLocalizedDescription();

        public abstract string GetIconPath();
    }
}
