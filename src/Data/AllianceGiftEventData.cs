/*
 * The user's alliance gifts (uap.lst): {uap:[{gift}]}.
 */
using System.Collections.Generic;
using Server;
using SimpleJson;

namespace Data
{
    public class AllianceGiftEventData
    {
        public readonly List<AllianceGiftData> List = new List<AllianceGiftData>();

        public AllianceGiftEventData(SocketEventData data)
        {
            JSONArray array = data.GetArray("uap");
            // Without a uap array the list stays empty rather than null.
            if (array == null)
                return;

            foreach (JSONNode node in array)
                List.Add(new AllianceGiftData(node, data.ReceiveTime));
        }
    }
}
