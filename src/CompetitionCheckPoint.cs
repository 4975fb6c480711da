/*
 * Reads a competition checkpoint: its point id, its value, and the presents parsed from "prs".
 */
using SimpleJson;
using UserPoints = System.Collections.Generic.SortedList<int, int>;

public class CompetitionCheckPoint : Data.BaseData

{
    public CompetitionCheckPoint(JSONNode data) : base(data)
    {
    }

    public int PointId
    {
        get { return GetCachedInt("pid"); }
    }

    public int Value
    {
        get { return GetCachedInt("v"); }
    }

    public Data.ArrayData<Data.PresentData> Presents
    {
        get { return GetCached<Data.ArrayData<Data.PresentData>>("prs"); }
    }
}
