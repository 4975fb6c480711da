/*
 * Builds a KingdomData for each element of the knd array, keeping server order in Kingdoms.
 */
using System.Collections.Generic;
using SimpleJson;

namespace Data
{
    public class KingdomListData : BaseData
    {
        public List<KingdomData> Kingdoms = new List<KingdomData>();

        public KingdomListData(JSONNode data) : base(data)
        {
            JSONArray kgd = data["knd"].AsArray;

            for (int i = 0; i < kgd.Count; i++)
            {
                Kingdoms.Add(new KingdomData(kgd[i]));
            }
        }
    }
}
