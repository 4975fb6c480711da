/*
 * Wraps each element of a socket event's mal array in a ReportMailData read as personal mail
 * (isAlliance false); a missing array leaves List empty.
 */
using System.Collections.Generic;
using Data;
using SimpleJson;

namespace Data
{
    public class MailReportEventData
    {
        public readonly List<ReportMailData> List = new List<ReportMailData>();

        public MailReportEventData(Server.SocketEventData data)
        {
            JSONArray mail = data.GetArray("mal");

            if (mail == null)
            {
                return;
            }

            foreach (JSONNode node in mail)
            {
                List.Add(new ReportMailData(node));
            }
        }
    }
}
