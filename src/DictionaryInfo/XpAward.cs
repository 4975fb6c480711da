/*
 * Experience award whose amount is read from the xp key. Its label and icon come from common text
 * and client settings.
 */
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace DictionaryInfo
{
	public class XpAward : AwardBase
	{
		public XpAward(JSONNode data) : base(data ,"xp")
		{
		}

		public override string GetLocalizedDescription()
		{
			return Language.Common.Experience;
		}

		public override string GetIconPath()
		{
			return CoreBase.Game.Dictionary.ClientSettings.XpIconPath;
		}
	}
}
