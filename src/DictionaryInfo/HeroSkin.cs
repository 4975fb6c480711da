/*
 * Holds one hero skin's id, fraction, sex and asset strings read from JSON.
 */
using System.Collections.Generic;
using SimpleJson;
using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

namespace DictionaryInfo
{
	public class HeroSkin
	{
		public HeroSkin(JSONNode data)
		{
			Id = data["skinId"].AsInt;
			// Falls back to 0 when the node has no "fractionId".
			FractionId = Dictionary.GetFractionId(data);
			Sex = (HeroSexType)data["sex"].AsInt;
			Icon = data["icon"];
			Model = data["model"];
			Preview = data["preview"];
		}

		public int Id { get; private set; }
		public int FractionId { get; private set; }
		public HeroSexType Sex { get; private set; }
		public string Icon { get; private set; }
		public string Model { get; private set; }
		public string Preview { get; private set; }
	}
}
