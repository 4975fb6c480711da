/*
 * An alliance's statistics (aln.sts): {sts:[{sid: AllianceStatisticsType, c: value}]}.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace Data
{
    public class AllianceStatisticsData : BaseData
    {
        public readonly Dictionary<AllianceStatisticsType, double> Statistics = new Dictionary<AllianceStatisticsType, double>();

        public AllianceStatisticsData(JSONNode data) : base(data)
        {
            JSONArray list = GetJsonNode("sts").AsArray;
            // If sts is not an array, the dictionary stays empty.
            if (list == null)
                return;

            foreach (JSONNode node in list)
                Statistics[(AllianceStatisticsType)node["sid"].AsInt] = node["c"].AsDouble;
        }
    }
}
