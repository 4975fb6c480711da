/*
 * The ids that pending requests name, grouped by request type (ral.add, ral.upd):
 * {ral:[{tp: MessageType, aid: alliance id}]}.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Server;
using SimpleJson;

namespace Data
{
    public class AllianceShortRequestEventData
    {
        public class ShortRequests
        {
            public readonly List<int> Alliances = new List<int>();
        }

        /// <summary>
        /// Has a key only for the message types present in the array; types that are absent are
        /// missing, not mapped to empty lists.
        /// </summary>
        public readonly Dictionary<MessageType, ShortRequests> Dictionary = new Dictionary<MessageType, ShortRequests>();

        public AllianceShortRequestEventData(SocketEventData data)
        {
            JSONArray array = data.GetArray("ral");
            if (array == null)
                return;

            foreach (JSONNode node in array)
            {
                var type = (MessageType)node["tp"].AsInt;
                // Groups ids by type: [{tp:1,aid:5},{tp:1,aid:7}] gives one ShortRequests for type
                // 1 whose Alliances are [5, 7]. Repeated ids are kept.
                if (!Dictionary.ContainsKey(type))
                    Dictionary[type] = new ShortRequests();
                Dictionary[type].Alliances.Add(node["aid"].AsInt);
            }
        }
    }
}
