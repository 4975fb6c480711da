/*
 * Base record for a competition participant, exposing its points (key p) and place (key pl).
 */
using SimpleJson;

public class CompetitionMemberData : Data.BaseData
{
    public CompetitionMemberData(JSONNode data) : base(data)
    {
    }

    public double Points
    {
        get { return GetCachedDouble("p"); }
    }

    public int Place
    {
        get { return GetCachedInt("pl"); }
    }
}
