/*
 * Collects one BlacklistUserData per element of the "blk" array, leaving the list empty when that
 * array is absent.
 */
using SimpleJson;
using System.Collections.Generic;
using Server;

namespace Data
{
    public class BlacklistUserEventData
    {
        public readonly List<BlacklistUserData> List = new List<BlacklistUserData>();

        public BlacklistUserEventData (SocketEventData data)
        {
            var blacklistArray = data.GetArray ("blk");
            if (blacklistArray == null) return;

            foreach (JSONNode jsonNode in blacklistArray)
                List.Add(new BlacklistUserData(jsonNode));
        }
    }
}
