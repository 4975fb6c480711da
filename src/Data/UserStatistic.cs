/*
 * Parses a player's statistics. It builds a dictionary of statistic values keyed by statistic type
 * and a dictionary of rating entries keyed by rating type. It also reads the VIP level and last
 * visit, and exposes nested user and hero views.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;

namespace Data
{
    public class UserRatingData : BaseData
    {
        public UserRatingData(SimpleJson.JSONNode data)
            : base(data)
        {
        }

        public RatingType Type
        {
            get { return (RatingType) GetCachedInt("rid"); }
        }

        public double Value
        {
            get { return GetCachedDouble("c"); }
        }

        public int Place
        {
            get { return GetCachedInt("p"); }
        }
    }

    public class UserStatistic : BaseData
    {
        public readonly Dictionary<StatisticType, double> Statistics = new Dictionary<StatisticType, double>();
        public Dictionary<RatingType, UserRatingData> Ratings = new Dictionary<RatingType, UserRatingData>();


        public UserStatistic(SimpleJson.JSONNode data) : base(data)
        {
            // Both "stt" and "rtn" are iterated without checking AsArray for null, so the payload
            // is expected to contain both arrays.
            SimpleJson.JSONArray list = GetJsonNode("stt").AsArray;
            foreach (SimpleJson.JSONNode node in list)
                Statistics[(StatisticType) node["sid"].AsInt] = node["c"].AsDouble;

            UserVipLevel = GetJsonNode("vl").AsInt;
            LastVisit = GetJsonNode("lv").AsInt;
            list = GetJsonNode("rtn").AsArray;
            foreach (SimpleJson.JSONNode node in list)
            {
                var rating = new UserRatingData(node);
                Ratings[rating.Type] = rating;
            }
        }

        public UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }

        public HeroData Hero
        {
            get { return GetCached<HeroData>("her"); }
        }

        public int UserVipLevel { get; private set; }

        public int LastVisit { get; private set; }
    }
}
