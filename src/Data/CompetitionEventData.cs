/*
 * Builds a CompetitionData for each element of the socket event's evn array, all stamped with the
 * event's ReceiveTime; without that array Events stays empty.
 */
using System.Collections.Generic;
using SimpleJson;

namespace Data
{
    public class CompetitionEventData
    {
        public readonly List<CompetitionData> Events = new List<CompetitionData>();

        public CompetitionEventData(Server.SocketEventData data)
        {
            JSONArray events = data.GetArray("evn");

            if (events == null)
            {
                return;
            }

            foreach (JSONNode node in events)
            {
                Events.Add(new CompetitionData(node, data.ReceiveTime));
            }
        }
    }
}
