/*
 * The alliance's battle reports (bat.add, bat.rmv): {mal:[{report}]}.
 */
using System.Collections.Generic;
using Server;
using SimpleJson;

namespace Data
{
    public class AllianceBattleMailEventData
    {
        public readonly List<ReportMailData> List = new List<ReportMailData>();

        public AllianceBattleMailEventData(SocketEventData data)
        {
            JSONArray array = data.GetArray("mal");
            // Without a mal array the list stays empty rather than null, so callers can iterate it
            // directly.
            if (array == null)
                return;

            foreach (JSONNode node in array)
                List.Add(new ReportMailData(node, true));
        }
    }
}
