/*
 * Wall messages added or removed (wll.add, wll.rmv): {aid: alliance id, wll:[{message}]}.
 */
using System.Collections.Generic;
using Server;
using SimpleJson;

namespace Data
{
    /// <summary>
    /// Reads a socket event into the alliance id and its wall messages, adding one
    /// AllianceWallMessageData per element of the "wll" array.
    /// </summary>
    public class AllianceWallMessageEventData
    {
        public readonly List<AllianceWallMessageData> List = new List<AllianceWallMessageData>();

        public int AllianceId { get; private set; }

        public AllianceWallMessageEventData(SocketEventData data)
        {
            AllianceId = data.GetInt("aid");

            JSONArray array = data.GetArray("wll");
            // When GetArray gives null, List stays empty and only AllianceId is set.
            if (array == null)
                return;

            foreach (JSONNode node in array)
                List.Add(new AllianceWallMessageData(node));
        }
    }
}
