/*
 * Parses one jewel level and packages its costs as an Obtains pair: the resource price and time
 * form the virtual condition, and the money price forms the real one.
 */
using System.Collections.Generic;
using SimpleJson;

namespace DictionaryInfo
{
    public class JewelLevel
    {
        public JewelLevel(JSONNode data)
        {
            // Takes the resource price and time from the first obtains entry and the money price
            // from the second. With an empty array the prices stay null and Time stays 0, but both
            // conditions are still built.
            if (data["obtains"].AsArray.Count > 0)
            {
                ResourcePrice = new ResourcePrice(data["obtains"][0]["v"]["prices"][0]);
                MoneyPrice = new MoneyPrice(data["obtains"][1]["v"]["prices"][0]);
                Time = data["obtains"][0]["v"]["time"].AsFloat;
            }

            // Time is truncated to an int here, so 12.7 becomes 12.
            var virtualObtains = new Condition((int) Time, new List<PriceBase> {ResourcePrice}, new List<RequirementBase>());
            var realObtains = new Condition(0, new List<PriceBase> {MoneyPrice}, new List<RequirementBase>());

            Obtains = new Obtains(realObtains, virtualObtains);

            Icon = (string) data["icon"];
        }

        public ResourcePrice ResourcePrice { get; private set; }
        public MoneyPrice MoneyPrice { get; private set; }
        public float Time { get; private set; }
        public string Icon { get; private set; }
        public Obtains Obtains { get; private set; }
    }
}
