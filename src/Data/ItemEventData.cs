/*
 * Wraps each element of a socket event's itm array in an ItemData, in order; a missing array
 * leaves List empty.
 */
using System.Collections.Generic;
using SimpleJson;

namespace Data
{
    public class ItemEventData
    {
        public readonly List<ItemData> List = new List<ItemData>();

        public ItemEventData(Server.SocketEventData data)
        {
            JSONArray items = data.GetArray("itm");

            if (items == null)
            {
                return;
            }

            foreach (JSONNode node in items)
            {
                List.Add(new ItemData(node));
            }
        }
    }
}
