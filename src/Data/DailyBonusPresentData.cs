/*
 * Reads the first entry of the "lcp" array as the daily bonus presents for one city type; the
 * "prs" list is parsed into cached PresentData.
 */
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace Data
{
    public class DailyBonusPresentData : BaseData
    {
        public DailyBonusPresentData(JSONNode data) : base(data["lcp"][0])
        {
        }

        public CityType CityType => (CityType) GetCachedInt("cid");

        public ArrayData<PresentData> Presents => GetCached<ArrayData<PresentData>>("prs");
    }
}
