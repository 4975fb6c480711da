/*
 * Adds the alliance record, parsed from the "aln" field, to a competition member entry.
 */
using System.Collections.Generic;
using SimpleJson;
using UserPoints = System.Collections.Generic.SortedList<int, int>;

public class AllianceCompetitionMemberData : CompetitionMemberData
{
    public AllianceCompetitionMemberData(JSONNode data) : base(data) { }

    public Data.AllianceData Alliance
    {
        get { return GetCached<Data.AllianceData>("aln"); }
    }
}
