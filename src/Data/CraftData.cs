/*
 * Models crafting jobs as timed records keyed by "ckk", which is the same field BuildingData uses
 * for its queue key. The event class builds the list from the "cft" array, with the event's
 * receive time.
 */
using System;
using SimpleJson;
using Server;
using System.Collections.Generic;

namespace Data
{
    public class CraftData : TimerData
    {
        public CraftData(JSONNode data, DateTime receiveTime) : base(data, receiveTime)
        {
        }

        public string Key => GetCachedString("ckk");

        public int Id => GetCachedInt("aid");

        /// <summary>
        /// The timer is identified by the craft key rather than by the numeric id.
        /// </summary>
        public override string TimerKey => Key;
    }

    public class CraftEventData
    {
        public readonly List<CraftData> List = new List<CraftData>();

        public CraftEventData(SocketEventData data)
        {
            JSONArray crafts = data.GetArray("cft");
            if (crafts == null)
                return;

            foreach (JSONNode node in crafts)
            {
                List.Add(new CraftData(node, data.ReceiveTime));
            }
        }
    }
}
