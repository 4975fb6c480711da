/*
 * One reward bracket: places Min through Max inclusive share the Presents list, and
 * WinnersSortedByPlaces expands these brackets per place.
 */
using Data;
using SimpleJson;

public class CompetitionWinnerData : BaseData
{
    public int Min
    {
        get { return GetCachedInt("min"); }
    }

    public int Max
    {
        get { return GetCachedInt("max"); }
    }

    public ArrayData<PresentData> Presents
    {
        get { return GetCached<ArrayData<PresentData>>("prs"); }
    }

    public CompetitionWinnerData(JSONNode data) : base(data)
    {
    }
}
