/*
 * Base for prices: reads the price type and the amount, as a long, from the type and value keys.
 */
using SimpleJson;

namespace DictionaryInfo
{
    public abstract class PriceBase
    {
        protected PriceBase(JSONNode data)
        {
            Type = (PriceType) data["type"].AsInt;
            Value = data["value"].AsLong;
        }

        public PriceType Type { get; protected set; }
        public long Value { get; set; }
    }
}
