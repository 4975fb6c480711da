/*
 * Lines of the alliance store's history (shi.add): {shi:[{line}]}.
 */
using System.Collections.Generic;
using Server;
using SimpleJson;

namespace Data
{
    public class AllianceMarketHistoryEventData
    {
        /// <summary>
        /// Holds the store's history lines, one for each element of shi, in array order.
        /// </summary>
        public readonly List<AllianceMarketHistoryData> Alliances = new List<AllianceMarketHistoryData>();

        public AllianceMarketHistoryEventData(SocketEventData data)
        {
            JSONArray array = data.GetArray("shi");
            // Without a shi array the list stays empty rather than null.
            if (array == null)
                return;

            foreach (JSONNode node in array)
                Alliances.Add(new AllianceMarketHistoryData(node));
        }
    }
}
