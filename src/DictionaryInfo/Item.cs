/*
 * Builds one item definition from its JSON node: prices, shop and alliance flags, points, icon,
 * the contents of a chest item and the number of material qualities.
 */
namespace DictionaryInfo
{
	using System;
	using System.Collections.Generic;
	using SimpleJson;
	using Braredex.Vikings.Server.API.Dictionary;

	public class Item
	{
		public Item(JSONNode data)
		{
			Id = data["itemId"].AsInt;
			Type = (ItemType)data["itemType"].AsInt;
			Name = data["name"].Value;
			AccessType = (ItemAccessTypes)data["itemAccessType"].AsInt;
			RealMoney = data["money"].AsInt;
			EventMoney = data["eventMoney"].AsInt;
			Hit = data["hit"].AsBool;
			Time = data["time"].AsInt;
			Value = data["value"].AsInt;
			ItemGroup = (ItemGroup)data["itemGroup"].AsInt;
			SortId = data["sortId"].AsInt;
			IsUseShop = data["isUseShop"].AsBool;
			IsUseEventShop = data["isUseEventShop"].AsBool;
			IsUseOnlyBank = data["isUseOnlyBank"].AsBool;
			IconURL = data["icon"];
			// The JSON keys addClanStore and useClanCatalog feed the two alliance flags under
			// different names.
			IsInfinityAllianceMarketItem = data["addClanStore"].AsBool;
			IsInAllianceCatalog          = data["useClanCatalog"].AsBool;
			ValourPoints                 = data["valorPoints"].AsInt;
			LoyaltyPoints                = data["loyaltyPoints"].AsInt;
			MultyApply					 = data["multiApply"].AsBool;
			// ChestItems maps each "chestItemId" to its "count"; a repeated id keeps the last
			// count.
			JSONArray items = data["items"].AsArray;
			foreach(JSONNode item in items)
			{
                ChestItems[item["chestItemId"].AsInt] = item["count"].AsInt;
            }

			JSONArray qualities = data["materialQualities"].AsArray;
			// Only the length of "materialQualities" is kept, cast to the enum, so three entries
			// give (MaterialClassType)3.
			MaxMaterialClassType = (MaterialClassType)qualities.Count;
		}

		public int Id { get; private set; }
		public ItemType Type { get; private set; }
		public string Name { get; private set; }
		public ItemAccessTypes AccessType { get; private set; }
		public int RealMoney { get; private set; }
		public int EventMoney { get; private set; }
		public bool Hit { get; private set; }
		public int Time { get; private set; }
		public int Value { get; private set; }
		public ItemGroup ItemGroup { get; private set; }
		public int SortId { get; private set; }
		public bool IsUseShop { get; private set; }
		public bool IsUseEventShop { get; private set; }
		public bool IsUseOnlyBank { get; private set; }
		public string IconURL {get;private set;}
		/// <summary>
		/// Recomended is not read from JSON and stays false until it is set from outside.
		/// </summary>
		public bool Recomended {get;set;}
		public bool IsInAllianceCatalog {get;set;}
		public bool IsInfinityAllianceMarketItem { get; set; }
		public int  ValourPoints { get; set; }
		public int  LoyaltyPoints { get; set; }
		public bool MultyApply {get; private set;}
		public MaterialClassType MaxMaterialClassType;
		public Dictionary<int, int> ChestItems = new Dictionary<int, int>();
	}
}
