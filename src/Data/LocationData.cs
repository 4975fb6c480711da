/*
 * Map location record. The constructor fixes the location type and parses the boosts and the
 * language-keyed monster lair names and descriptions; the remaining properties read raw keys
 * through the base class's cached getters on demand. Timer properties turn stored end times into
 * seconds left by subtracting ServerTime. GetEmpty and GetDemo build instances from hand-made JSON
 * for a given point.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace Data
{
    public class LocationData : BaseData
    {
        public LocationType Type;

        private Point _point;

        public Dictionary<BoostType, BoostData> Boosts;

        public LocationData(JSONNode data) : base(data)
        {
            Type = (LocationType) GetCachedInt("lid");

            // Any lid value not defined in LocationType falls back to Empty, so later checks such
            // as IsMonsterLair see a known type.
            if (!System.Enum.IsDefined(typeof (LocationType), Type))
            {
                Type = LocationType.Empty;
            }

            Boosts = new Dictionary<BoostType, BoostData>();

            // Each boost is stamped with the current local time and keyed by its Id, so a repeated
            // Id keeps the last boost.
            if (data.ContainsKey("bst"))
            {
                JSONArray booststt = data["bst"].AsArray;

                for (int i = 0; i < booststt.Count; i++)
                {
                    BoostData boost = new BoostData(booststt[i], System.DateTime.Now);

                    Boosts[boost.Id] = boost;
                }
            }

            // These maps are field initializers, which run before the constructor body, so they
            // already exist here even though they are declared below.
            if (data.ContainsKey("nam"))
            {
                JSONArray names = data["nam"].AsArray;

                if (names != null)
                {
                    foreach (JSONNode node in names)
                    {
                        MonsterLocationNames[node["l"]] = node["t"];
                    }
                }
            }

            if (data.ContainsKey("des"))
            {
                JSONArray des = data["des"].AsArray;

                if (des != null)
                {
                    foreach (JSONNode node in des)
                    {
                        MonsterLocationDescription[node["l"]] = node["t"];
                    }
                }
            }
        }

        public Point Point
        {
            get
            {
                // Built once on first use from lx, ly and kid (as Z), then reused.
                if (_point == null)
                {
                    _point = new Point(GetCachedInt("lx"), GetCachedInt("ly"), GetCachedInt("kid"));
                }

                return _point;
            }
        }

        public bool IsWonder
        {
            get { return GetCachedInt("lx") == 256 && GetCachedInt("ly") == 512; }
        }
        
        public bool IsMonsterLair
        {
            get { return Type == LocationType.WildMonsterCamp || Type == LocationType.MarauderMonsterCamp || Type == LocationType.WretchedMonsterCamp || Type == LocationType.RabidMonsterCamp || Type == LocationType.NeverdyingMonsterCamp || Type == LocationType.UndyingMonsterCamp; }
        }

        public readonly Dictionary<string, string> MonsterLocationNames = new Dictionary<string, string>();

        public readonly Dictionary<string, string> MonsterLocationDescription = new Dictionary<string, string>();

        public string Name
        {
            get { return GetCachedString("ln"); }
        }

        public UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }

        public int CityId
        {
            get { return GetCachedInt("cid"); }
        }

        public int KingdomId
        {
            get { return GetCachedInt("kid"); }
        }

        public string MarchKey
        {
            get { return GetCachedString("mkk"); }
        }

        public DignityId DignityId
        {
            get { return (DignityId) GetCachedInt("did"); }
        }

        public int DignityEndTime
        {
            get { return GetCachedInt("dt"); }
        }

        public int DignityLeftTime
        {
            // Seconds until the dignity ends: a negative end time gives 0, otherwise end minus
            // ServerTime, e.g. 1000 - 900 = 100; an end time already passed gives a negative
            // result.
            get { return DignityEndTime < 0 ? 0 : DignityEndTime - ServerTime; }
        }

        public int GoldMineKbEndTime
        {
            get { return GetCachedInt("dts"); }
        }

        public int GoldMineKbLeftTime
        {
            // Same rule as DignityLeftTime, applied to dts.
            get { return GoldMineKbEndTime < 0 ? 0 : GoldMineKbEndTime - ServerTime; }
        }

        public float MiningDuration
        {
            get { return GetCachedFloat("md"); }
        }

        public float MiningSpeed
        {
            get { return GetCachedFloat("ms"); }
        }

        public int ResourceQuantity
        {
            get { return GetCachedInt("rq"); }
        }

        public System.DateTime MiningStartTime
        {
            get
            {
                string startTime = GetCachedString("mt");

                // An empty or missing value gives the default DateTime; otherwise DateTime.Parse,
                // which throws FormatException on text it cannot read.
                return string.IsNullOrEmpty(startTime) ? new System.DateTime() : System.DateTime.Parse(startTime);
            }
        }

        public bool InFire
        {
            // True while ServerTime is before the ft time.
            get { return ServerTime < GetCachedInt("ft"); }
        }

        public int CitySkinId
        {
            get { return GetCachedInt("sid"); }
        }

        public int SkinTimeSeconds
        {
            // Not clamped, so it turns negative once st has passed.
            get { return GetCachedInt("st") - ServerTime; }
        }

        public int Level
        {
            // Uses lv when present, otherwise ll.
            get { return GetCachedInt(Contains("lv") ? "lv" : "ll"); }
        }

        public int Key
        {
            get { return GetCachedInt("lkk"); }
        }

        public int RestoreTime
        {
            get { return GetCachedInt("rt"); }
        }
        
        public int SubType
        {
            get { return GetCachedInt("sb"); }
        }

        public WonderLocationState WonderState
        {
            // Reads sid, the same key CitySkinId reads.
            get { return (WonderLocationState) GetCachedInt("sid"); }
        }

        public int StateTimeSeconds
        {
            get { return GetCachedInt("sts") - ServerTime; }
        }

        public int MonsterId
        {
            get { return GetCachedInt("mid"); }
        }

        public double MonsterHealth
        {
            get { return GetCachedDouble("h"); }
        }

        public int MonsterTimeId
        {
            get { return GetCachedInt("eid"); }
        }

        public ArrayData<PresentData> MonsterPresents
        {
            get { return GetCached<ArrayData<PresentData>>("prs"); }
        }

        public string LairModel
        {
            // Reads the raw node directly instead of going through the cache.
            get { return _data["lm"].Value; }
        }

        public string LairPreview
        {
            get { return _data["lp"].Value; }
        }

        public override string ToString()
        {
            // Prints type, then level, then the point in parentheses, for example Type lvl 3
            // (point).
            return string.Format("{0} lvl {2} ({1})", Type, Point, Level);
        }

        public static LocationData GetEmpty(Point point)
        {
            // Builds a minimal JSON record with a fixed lid and the point's X, Y and Z as lx, ly
            // and kid, and runs it through the normal constructor.
            return new LocationData(JSON.Parse("{\"lid\":\"1\", \"lx\":\"" + point.X + "\", \"ly\":\"" + point.Y + "\", \"kid\":\"" + point.Z + "\"}"));
        }

        public static LocationData GetDemo(Point point)
        {
            // Same approach as GetEmpty, with a fixed lid, level 1 and fixed mining values.
            return new LocationData(
                JSON.Parse
                    ("{\"lid\":\"7\", \"lx\":\"" + point.X + "\", \"ly\":\"" + point.Y + "\", \"kid\":\"" + point.Z +
                     "\", \"lv\":\"1\", \"md\":\"0\", \"mt\":\"0001-01-01T00:00:00Z\", \"ms\":\"0.0\", \"rq\":\"54000.0\", \"mid\":\"00000000-0000-0000-0000-000000000000\"}"));
        }
    }
}
