/*
 * A line of the alliance store's history: {dt: date text, usr:{user}, a: action (1 bought, else
 * ordered), iid: item id, c: count, p: price}.
 */
namespace Data
{
    public class AllianceMarketHistoryData : BaseData
    {
        public AllianceMarketHistoryData(SimpleJson.JSONNode data)
            : base(data)
        {
        }

        public string Date
        {
            get { return GetCachedString("dt"); }
        }

        public UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }

        public int Action
        {
            get { return GetCachedInt("a"); }
        }

        public int ItemId
        {
            get { return GetCachedInt("iid"); }
        }

        public int Count
        {
            get { return GetCachedInt("c"); }
        }

        public int Price
        {
            get { return GetCachedInt("p"); }
        }
    }
}
