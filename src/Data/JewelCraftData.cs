/*
 * Models jewel crafting jobs as timed records, each with a key, a type id and a quality class read
 * from JSON. The timer is keyed by the "jkk" key. The event class builds the list from "jct", with
 * every item sharing the event's receive time.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Server;
using SimpleJson;
using System;
using System.Collections.Generic;

namespace Data
{
    public class JewelCraftData : Data.TimerData
    {
        public JewelCraftData(JSONNode data, DateTime receiveTime) : base(data, receiveTime)
        {
        }

        public string Key => GetCachedString("jkk");

        public int Id => GetCachedInt("tid");

        public MaterialClassType ClassType => (MaterialClassType)GetCachedInt("qid");

        public override string TimerKey => Key;
    }

    public class JewelCraftEventData
    {
        public readonly List<JewelCraftData> List = new List<JewelCraftData>();

        public JewelCraftEventData(SocketEventData data)
        {
            JSONArray array = data.GetArray("jct");
            // If there is no "jct" array, the event yields an empty list.
            if (array == null)
                return;

            foreach (JSONNode node in array)
            {
                List.Add(new JewelCraftData(node, data.ReceiveTime));
            }
        }
    }
}
