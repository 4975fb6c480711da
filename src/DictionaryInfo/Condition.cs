/*
 * Describes a condition as a time, a list of prices and a list of requirements. Create builds one
 * from JSON, turning each price and requirement entry into the subclass chosen by its numeric
 * "type". Entries whose type has no case are dropped without error.
 */
using System.Collections.Generic;
using SimpleJson;

namespace DictionaryInfo
{
	public class Condition
	{
        public List<PriceBase> Prices;
        public List<RequirementBase> Requirements;

        /// <summary>
        /// Keeps the given list references as they are, so later changes made by the caller show
        /// through Prices and Requirements.
        /// </summary>
        public Condition(int time, List<PriceBase> prices, List<RequirementBase> requirements)
		{
            Time = time;
            Prices = prices;
            Requirements = requirements;
		}

        public int Time { get; private set; }

        public static Condition Create(JSONNode data)
        {
            List<PriceBase> prices = new List<PriceBase>();
            List<RequirementBase> requirements = new List<RequirementBase>();

            JSONArray pricesJson = data["prices"].AsArray;
            for (int i = 0, len = pricesJson.Count; i < len; i++)
            {
                JSONNode p = pricesJson[i];

                var priceType = p["type"].AsInt;
                // Only Item, Money, Resource and Material prices are kept; any other price type is
                // skipped.
                switch ((PriceType)priceType)
                {
                    case PriceType.Item:
                        prices.Add(new ItemPrice(p));
                        break;
                    case PriceType.Money:
                        prices.Add(new MoneyPrice(p));
                        break;
                    case PriceType.Resource:
                        prices.Add(new ResourcePrice(p));
                        break;
                    case PriceType.Material:
                        prices.Add(new MaterialPrice(p));
                        break;
                }
            }

            pricesJson = data["requirements"].AsArray;
            for (int i = 0, len = pricesJson.Count; i < len; i++)
            {
                JSONNode r = pricesJson[i];

                var reqType = r["type"].AsInt;
                // Only Building, Research and HeroSkill requirements are kept; other types are
                // skipped.
                switch ((RequirementType)reqType)
                {
                    case RequirementType.Building:
                        requirements.Add(new BuildingRequirement(r));
                        break;
                    case RequirementType.Research:
                        requirements.Add(new ResearchRequirement(r));
                        break;
                    case RequirementType.HeroSkill:
                        requirements.Add(new HeroSkillRequirement(r));
                        break;
                }
            }

            // Time is read last, as an integer from the "time" key.
            return new Condition(data["time"].AsInt, prices, requirements);
        }
	}
}
