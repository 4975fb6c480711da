/*
 * A page of the alliance list (aln.lst): {f: first index, aln:[{alliance}], t: number of alliances in the game}.
 */
using System.Collections.Generic;
using Server;
using SimpleJson;

namespace Data
{
    public class AllianceEventData
    {
        public readonly List<AllianceData> Alliances = new List<AllianceData>();

        public int AlliancesCountInGame { get; private set; }

        public AllianceEventData(SocketEventData data)
        {
            AlliancesCountInGame = data.GetInt("t");

            JSONArray array = data.GetArray("aln");
            if (array == null)
                return;

            foreach (JSONNode node in array)
                Alliances.Add(new AllianceData(node));
        }
    }
}
