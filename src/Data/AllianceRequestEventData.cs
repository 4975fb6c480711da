/*
 * Requests and invitations: {req:[{request}], lst: true when the array is the whole list rather than
 * an addition or removal}.
 */
using System.Collections.Generic;
using Server;
using SimpleJson;

namespace Data
{
    public class AllianceRequestEventData
    {
        public readonly List<AllianceRequestData> List = new List<AllianceRequestData>();

        public bool IsList { get; private set; }

        public AllianceRequestEventData(SocketEventData data)
        {
            IsList = data.GetBool("lst");

            JSONArray array = data.GetArray("req");
            if (array == null)
                return;

            foreach (JSONNode node in array)
                List.Add(new AllianceRequestData(node));
        }
    }
}
