/*
 * Money price that adds no fields. ToString shows the base value, for example "Money 250".
 */
using SimpleJson;

namespace DictionaryInfo
{
    public sealed class MoneyPrice : PriceBase
    {
        public MoneyPrice(JSONNode data) : base(data)
        {
        }

        public override string ToString()
        {
            return string.Format("Money {0}", Value);
        }
    }
}
