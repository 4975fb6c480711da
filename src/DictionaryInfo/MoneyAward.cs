/*
 * Gold award whose amount is read from the money key. It shows the common gold label and the money
 * icon path from client settings.
 */
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace DictionaryInfo
{
    public class MoneyAward : AwardBase
    {
        public MoneyAward(JSONNode data) : base(data, "money")
        {
        }

        public override string GetLocalizedDescription()
        {
            return Language.Common.Gold;
        }

        public override string GetIconPath()
        {
            return CoreBase.Game.Dictionary.ClientSettings.MoneyIconPath;
        }
    }
}
