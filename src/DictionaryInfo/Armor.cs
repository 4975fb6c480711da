/*
 * Parses one armor entry from JSON in a single constructor pass. It reads fixed stats, material
 * boosts grouped by character type, craft material costs keyed by material id, and resource and
 * money prices from the first two entries of "obtainsContainer.obtains". The name is looked up
 * later, on first read. The two query methods scan the boost groups, one to pick boosts by
 * material class and one to find a single value by class and character type.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
	public class Armor
	{
		public int Id { get; private set; } 
		
		private string _name;
		public string Name
		{
			get
			{
				// Looked up in the language table on first read and cached; an empty result is not
				// cached, so the lookup repeats on the next read.
				if(string.IsNullOrEmpty(_name))
				    _name = Language.Armors.Armors_Name[Id];
				return _name;
			}
		}

		public ArmorCategory Category { get; set; }
		public string IconURL { get; private set; }
		public ProtectionType ProtectionType { get; private set; }
		public MaterialClassType MaterialClass { get; private set; }
		public int MinHeroLevel { get; private set; }
		public int Accessory { get; private set; }
		public bool Enabled { get; private set; }
		public float Time { get; private set; }
		public float Price { get; private set; }
		public ResourcePrice ResourcePrice { get; private set; }
		public MoneyPrice MoneyPrice { get; private set; }
		public Obtains Obtains { get; private set; }

		/// <summary>
		/// Keyed by material id; repeated ids in "craftMaterials" are folded into one entry, as the
		/// constructor shows.
		/// </summary>
		public readonly Dictionary<int, MaterialSimplePrice> MaterialSimplePrices = new Dictionary<int, MaterialSimplePrice>();
        /// <summary>
        /// Each list keeps its boosts in JSON order, and that order decides which one
        /// GetBoostsValue returns.
        /// </summary>
        public readonly Dictionary<CharacterType, List<MaterialBoost>> MaterialBoosts = new Dictionary<CharacterType, List<MaterialBoost>>();

        public Armor(SimpleJson.JSONNode data)
		{
            Id = data["_id"].AsInt;
            Category = (ArmorCategory)data["category"].AsInt;
            IconURL = data["icon"].Value;
            Price = data["price"].AsFloat;
            ProtectionType = (ProtectionType)data["protectionType"].AsInt;
            MaterialClass = (MaterialClassType)data["materialClassType"].AsInt;
            MinHeroLevel = data["minHeroLevel"].AsInt;
            Accessory = data["accessory"].AsInt;
            Enabled = data["enabled"].AsBool;

		    // Build time comes from the first obtain entry and is read as an integer, so a
		    // fractional time loses its fraction.
		    Time = data["obtainsContainer"]["obtains"][0]["time"].AsInt;

			var materialsArray = data["boosts"].AsArray;
            for (int i = 0, cnt = materialsArray.Count; i < cnt; i++)
            {
                JSONNode node = materialsArray[i];
			    var boost = new MaterialBoost(node);
			    // Boosts are grouped by the character type read from their "_id", and a group is
			    // created the first time its type appears.
			    if(!MaterialBoosts.ContainsKey(boost.Type))
				    MaterialBoosts.Add(boost.Type, new List<MaterialBoost>());
			    MaterialBoosts[boost.Type].Add(boost);
            }

            materialsArray = data["craftMaterials"].AsArray;
            for (int i = 0, cnt = materialsArray.Count; i < cnt; i++)
            {
                JSONNode node = materialsArray[i];
                var price = new MaterialSimplePrice(node);
                if (!MaterialSimplePrices.ContainsKey(price.MaterialId))
                {
                    MaterialSimplePrices[price.MaterialId] = price;
                }
                else
                {
                    // A repeated material id adds one to the stored entry's Value instead of
                    // keeping the repeat; three entries for id 5 leave one entry, raised by two.
                    MaterialSimplePrices[price.MaterialId].Value++;
                }
            }

            // In the second obtain entry, type 3 sets ResourcePrice and type 2 sets MoneyPrice.
            // Other types are ignored, and a later price of the same type replaces an earlier one.
            materialsArray = data["obtainsContainer"]["obtains"][1]["prices"].AsArray;
            for (int i = 0, cnt = materialsArray.Count; i < cnt; i++)
		    {
                JSONNode node = materialsArray[i];
                var priceType = node["type"].AsInt;
			    switch (priceType)
                {
                    case 3:
				    ResourcePrice = new ResourcePrice(materialsArray[i]);
					    break;
                    case 2:
				    MoneyPrice = new MoneyPrice(materialsArray[i]);
					    break;
				}
		    }

            // Runs after the loop above, so a type 3 price in the first obtain entry replaces any
            // ResourcePrice set from the second one.
            materialsArray = data["obtainsContainer"]["obtains"][0]["prices"].AsArray;
            for (int i = 0, cnt = materialsArray.Count; i < cnt; i++)
		    {
                JSONNode node = materialsArray[i];
                var priceType = node["type"].AsInt;
			    switch (priceType)
                {
                    case 3:
				    ResourcePrice = new ResourcePrice(materialsArray[i]);
					    break;
				}
		    }

		    Obtains = Obtains.Parse(data, "obtainsContainer");
		}

		public System.Collections.Generic.IEnumerable<MaterialBoost> GetBoostsByMaterialClassType(MaterialClassType classType)
		{
			foreach (var boost in MaterialBoosts)
			{
				foreach (var materialBoost in boost.Value)
				{
					if (materialBoost.ClassType == classType)
						yield return materialBoost;
				}
			}
		}

        /// <summary>
        /// Returns the value of the first boost that matches both the material class and the
        /// character type, or 0 when none match.
        /// </summary>
        public float GetBoostsValue(MaterialClassType classType, CharacterType characterType)
        {
            foreach (var boost in MaterialBoosts)
            {
                foreach (var materialBoost in boost.Value)
                {
                    if (classType == materialBoost.ClassType && characterType == materialBoost.Type)
                        return materialBoost.Value;
                }
            }
            return 0;
        }
	}
}
