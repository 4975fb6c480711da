/*
 * The members of an alliance, from an array of members (mmb).
 */
using System.Collections.Generic;
using SimpleJson;

namespace Data
{
    public class AllianceMemberEventData
    {
        public readonly List<AllianceMemberData> List = new List<AllianceMemberData>();

        public AllianceMemberEventData(JSONNode data)
        {
            if (data == null || data.AsArray == null)
                return;

            foreach (JSONNode node in data.AsArray)
                List.Add(new AllianceMemberData(node));
        }
    }
}
