/*
 * Price paid in items: reads itemId and value from JSON and formats a debug string that includes
 * the item's dictionary entry when there is one.
 */
using System;
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace DictionaryInfo
{
    public class ItemPrice : PriceBase
    {
        public ItemPrice(JSONNode data) : base(data)
        {
            ItemId = data["itemId"].AsInt;
            // Replaces the long that the base read from the same key with its int reading.
            Value = data["value"].AsInt;
        }

        public int ItemId { get; protected set; }

        public override string ToString()
        {
            // An id missing from the item dictionary passes null, which String.Format prints as
            // empty text.
            return
                String.Format(
                    "{0} items of {1}: {2}",
                    Value,
                    ItemId,
                    CoreBase.Game.Dictionary.Items.ContainsKey(ItemId)
                        ? CoreBase.Game.Dictionary.Items[ItemId].ToString()
                        : null);
        }
    }
}
