/*
 * Item award: the amount comes from count and the item from itemId, and that id looks up both the
 * name and the dictionary icon.
 */
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace DictionaryInfo
{
    public class ItemAward : AwardBase
    {
        public ItemAward(JSONNode data) : base(data, "count")
        {
            Id = data["itemId"].AsInt;
        }

        public int Id { get; private set; }

        public override string GetLocalizedDescription()
        {
            return (string) Language.Items.Name[Id];
        }

        public override string GetIconPath()
        {
            return CoreBase.Game.Dictionary.Items[Id].IconURL;
        }
    }
}
