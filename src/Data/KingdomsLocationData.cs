/*
 * Reads one kingdom's location batch from a socket event: first the kid, x1, x2, y1 and y2 values,
 * then a LocationData for each element of cs.
 */
using System.Collections.Generic;
using SimpleJson;

namespace Data
{
    public class KingdomsLocationData
    {
        public int KingdomId;
        public int X1;
        public int X2;
        public int Y1;
        public int Y2;

        public readonly List<LocationData> Locations = new List<LocationData>(32);

        public KingdomsLocationData(Server.SocketEventData data)
        {
            KingdomId = data.GetInt("kid");

            X1 = data.GetInt("x1");

            X2 = data.GetInt("x2");

            Y1 = data.GetInt("y1");

            Y2 = data.GetInt("y2");

            JSONArray cs = data.GetArray("cs");

            // A missing cs array still keeps the id and coordinate values already read.
            if (cs == null)
            {
                return;
            }

            for (int i = 0; i < cs.Count; i++)
            {
                Locations.Add(new LocationData(cs[i]));
            }
        }
    }
}
