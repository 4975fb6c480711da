/*
 * Holds one dignity read from JSON: its id, name, image URL and the boosts it grants, keyed by
 * boost type.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
	public class Dignity
	{
		public Dignity(JSONNode data)
		{
			Id = (DignityId)data["_id"].AsInt;
			Name = data["name"];
			Image = data["imgUrl"];
			
			Boosts = new Dictionary<BoostType, VipLevelBoostData>();
			// Each boost entry becomes a VipLevelBoostData keyed by its BoostType; Add throws on a
			// repeated type.
			foreach (JSONNode node in data["boosts"].AsArray)
			{
				VipLevelBoostData boostSet = new VipLevelBoostData(node);
				Boosts.Add(boostSet.BoostType, boostSet);
			}
		}
		
		public DignityId                                  Id 			{ get; private set; }
		public string                                     Name 			{ get; private set; }
		public string                                     Image 		{ get; private set; }
		public Dictionary<BoostType, VipLevelBoostData> Boosts  	{ get; set; }
	}
}
