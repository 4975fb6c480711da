/*
 * Models marches read from server events, each built with the time its event was received and
 * given timer behaviour through TimerData. MarchBaseData holds what own and foreign marches share:
 * type, assault state, party and unit totals. MarchData reads the player's own march from
 * top-level keys, while ForeignMarchData takes hero, units and user from the embedded party.
 * EnemyMarchData and MarchData each build a MarchViewData on demand and reuse it until Update
 * replaces their data. The event classes unpack socket events into lists of these objects, and
 * ReinforceData describes troops stationed in a city.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Server;
using SimpleJson;

namespace Data
{
    /// <summary>
    /// March of another player; the view data it builds is marked as not the player's own.
    /// </summary>
    public class EnemyMarchData : TimerData
    {
        public EnemyMarchData(JSONNode data, DateTime receiveTime)
            : base(data, receiveTime)
        {
            // Id is copied from "mid" only here, so Update leaves it unchanged.
            Id = data["mid"].Value;
        }

        public string Id { get; protected set; }

        public int KingdomId
        {
            get { return GetCachedInt("kid"); }
        }

        public LocationType LocationTypeFrom
        {
            get { return (LocationType)GetCachedInt("lif"); }
        }

        public LocationType LocationTypeTo
        {
            get { return (LocationType)GetCachedInt("lit"); }
        }

        public MarchType Type
        {
            get { return (MarchType)GetCachedInt("tid"); }
        }

        public UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }

        public MarchDirection Direction
        {
            get { return (MarchDirection)GetCachedInt("did"); }
        }

        private Point _startPoint;
        public Point StartPoint
        {
            get
            {
                // Built on first use from "xf"/"yf", with the march's kingdom as the third
                // coordinate, then reused until Update clears it.
                if (_startPoint == null)
                {
                    _startPoint = new Point(GetCachedInt("xf"), GetCachedInt("yf"), KingdomId);
                }
                return _startPoint;
            }
        }

        private Point _endPoint;
        public Point EndPoint
        {
            get
            {
                if (_endPoint == null)
                {
                    // The destination uses the same pattern, built from "xt"/"yt".
                    _endPoint = new Point(GetCachedInt("xt"), GetCachedInt("yt"),KingdomId);
                }
                return _endPoint;
            }
        }

        private MarchViewData _viewData;

        public override void Update(BaseData data)
        {
            // The base data is replaced first, and then the derived points and view are dropped.
            // The next access rebuilds them from the new values instead of showing old positions.
            base.Update(data);
            _startPoint = null;
            _endPoint = null;
            _viewData = null;
        }

        public MarchViewData GetViewData()
        {
            // The snapshot copies the current fields once; data changes reach it only after Update
            // resets it.
            if (_viewData == null)
            {
                _viewData = new MarchViewData
                {
                    IsMyMarch = false,
                    KingdomId = KingdomId,
                    StringKey = Id,
                    Sender = User,
                    StartPoint = StartPoint,
                    StartPointType = LocationTypeFrom,
                    EndPoint = EndPoint,
                    EndPointType = LocationTypeTo,
                    Type = Type,
                    Direction = Direction,
                    StartTime = StartTime,
                    EndTime = EndTime
                };
            }
            return _viewData;
        }
    }

    /// <summary>
    /// Foreign march whose hero, units and user are all read through Party, that is the "prt" node.
    /// Those members rely on "prt" being present, because Party is null without it.
    /// </summary>
    public class ForeignMarchData : MarchBaseData
    {
        public List<BattlePartyData> AttakersList;

        public ForeignMarchData(JSONNode data, DateTime receiveTime)
            : base(data, receiveTime)
        {
            // Each "ats" element contributes its "prt" party. AttakersList is created before the
            // early return, so it is empty rather than null when "ats" is missing.
            var an = data.ContainsKey("ats") ? data["ats"].AsArray : null;
            AttakersList = new List<BattlePartyData>();
            if (an == null)
            {
                return;
            }
            foreach (JSONNode n in an)
            {
                var battlePartyData = new BattlePartyData(n["prt"]);
                AttakersList.Add(battlePartyData);
            }
        }

        public string Key
        {
            // Key comes from "nkk", whereas MarchData reads "mkk". TimerKey returns this key.
            get { return GetCachedString("nkk"); }
        }

        public override string TimerKey
        {
            get { return Key; }
        }

        public override UserData User
        {
            get { return Party.User; }
        }

        public override LocationData Location
        {
            get { return GetCached<LocationData>("lcn"); }
        }

        public ResourcesData ResourcesData
        {
            get { return GetCached<ResourcesData>("rss"); }
        }

        public override bool HasHero
        {
            get { return Party.Hero != null; }
        }

        public override HeroData Hero
        {
            get { return Party.Hero; }
        }

        public override int FantomId
        {
            // Gives 0 when the party has no hero. Otherwise it is the hero's FantomId, which
            // BattlePartyData.Hero has just set to ServerFantomId.
            get { return Hero != null ? Hero.FantomId : 0; }
        }

        public override List<UnitData> UnitList
        {
            get { return Party.Units.List; }
        }

        public override int CityId
        {
            get { return Location.CityId; }
            // The setter discards assigned values, so CityId always follows the location's city.
            set { }
        }
    }

    /// <summary>
    /// Reads "mnt" from a socket event and stamps every march with the event's receive time. A
    /// missing array leaves the list empty.
    /// </summary>
    public class ForeignMarchEventData
    {
        public readonly List<ForeignMarchData> List = new List<ForeignMarchData>();

        public ForeignMarchEventData(SocketEventData data)
        {
            var arr = data.GetArray("mnt");
            if (arr == null)
            {
                return;
            }
            foreach (JSONNode n in arr)
            {
                List.Add(new ForeignMarchData(n, data.ReceiveTime));
            }
        }
    }

    /// <summary>
    /// Shared base for own and foreign marches. The subclasses decide where hero, units, user and
    /// location come from.
    /// </summary>
    public abstract class MarchBaseData : TimerData
    {
        protected MarchBaseData(JSONNode data, DateTime receiveTime) : base(data, receiveTime)
        {
        }

        public MarchType Type
        {
            get { return (MarchType)GetCachedInt("mid"); }
        }

        public bool IsAssault
        {
            // True only when "asid" is present and the march is not returning. Because the default
            // Direction is FORWARD, a foreign march counts as an assault whenever "asid" exists.
            get { return _data.ContainsKey("asid") && Direction != MarchDirection.BACK; }
        }

        public string AssaultId
        {
            get { return GetCachedString("asid"); }
        }

        public string LairPreview
        {
            get { return _data["lp"].Value; }
        }

        public virtual MarchDirection Direction
        {
            get { return MarchDirection.FORWARD; }
        }

        public abstract bool HasHero { get; }

        public abstract int FantomId { get; }

        public abstract HeroData Hero { get; }

        public BattlePartyData Party
        {
            // Null when the node has no "prt".
            get { return _data.ContainsKey("prt") ? GetCached<BattlePartyData>("prt") : null; }
        }

        public abstract LocationData Location { get; }

        public abstract UserData User { get; }

        public abstract List<UnitData> UnitList { get; }

        public int UnitCount
        {
            get
            {
                // Sums Total over UnitList and gives 0 when the list is null. Units with Total 10
                // and 5 give 15.
                var count = 0;
                if (UnitList != null)
                {
                    UnitList.ForEach(u => count += u.Total);
                }
                return count;
            }
        }

        public int SurvivedUnitCount
        {
            get
            {
                var count = 0;
                if (UnitList != null)
                {
                    // Same sum over Survived: those two units with 7 and 0 survivors give 7.
                    UnitList.ForEach(u => count += u.Survived);
                }
                return count;
            }
        }
    }

    /// <summary>
    /// The player's own march, read from the top-level keys of the march node.
    /// </summary>
    public class MarchData : MarchBaseData
    {
        public MarchData(JSONNode data, DateTime receiveTime)
            : base(data, receiveTime)
        {
        }

        public string Key
        {
            get { return GetCachedString("mkk"); }
        }

        public override string TimerKey
        {
            get { return Key; }
        }

        public override MarchDirection Direction
        {
            get { return (MarchDirection)GetCachedInt("did"); }
        }

        public override bool HasHero
        {
            get { return GetCachedBool("h"); }
        }

        public override HeroData Hero
        {
            get { return GetCached<HeroData>("her"); }
        }

        public override int FantomId
        {
            get { return GetCachedInt("fid"); }
        }

        public ArrayData<UnitData> Units
        {
            get { return GetCached<ArrayData<UnitData>>("unt"); }
        }

        public override List<UnitData> UnitList
        {
            // Null when Units is null, which UnitCount and SurvivedUnitCount treat as zero units.
            get { return Units != null ? Units.List : null; }
        }

        public override UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }

        public override LocationData Location
        {
            // Location is the user's location, so this needs a "usr" entry.
            get { return User.Location; }
        }

        public BattleResourceData Resources
        {
            get { return GetCached<BattleResourceData>("rss"); }
        }

        public UserData Source
        {
            get { return GetCached<UserData>("src"); }
        }

        public int MiningCapacity
        {
            get { return GetCachedInt("c"); }
        }

        public int MiningSpeed
        {
            get { return GetCachedInt("m"); }
        }

        public int MinedGold
        {
            get { return GetCachedInt("g"); }
        }

        public CompetitionMonsterData Monster
        {
            get { return GetCached<CompetitionMonsterData>("mns"); }
        }

        private MarchViewData _viewData;

        public override void Update(BaseData data)
        {
            base.Update(data);
            _viewData = null;
        }

        public MarchViewData GetViewData()
        {
            if (_viewData == null)
            {
                _viewData = new MarchViewData();
                _viewData.HasHero = HasHero;
                // IsMyMarch is true here, unlike in the views built by EnemyMarchData.
                _viewData.IsMyMarch = true;
                _viewData.IntKey = Key;
                _viewData.Type = Type;

                // Mining and monster marches start from the source's location when both the source
                // and its location exist, and otherwise from the player's city for CityId. Every
                // other type starts from that city.
                switch (_viewData.Type)
                {
                    case MarchType.MINING:
                    case MarchType.COMPETITION_MONSTER:
                        var source = Source;
                        _viewData.StartPoint = source != null && source.Location != null
                            ? Source.Location.Point
                            : CoreBase.Game.User.GetCity(CityId).Point;
                        break;
                    default:
                        _viewData.StartPoint = CoreBase.Game.User.GetCity(CityId).Point;
                        break;
                }

                // The kingdom is taken from the start point's Z coordinate. The start type is CITY
                // even when the start came from the source.
                _viewData.KingdomId = _viewData.StartPoint.Z;
                _viewData.StartPointType = LocationType.CITY;

                // The end point and its type both come from Location, that is the user's location.
                var location = Location;
                _viewData.EndPoint = location.Point;
                _viewData.EndPointType = location.Type;

                _viewData.Direction = Direction;
                _viewData.StartTime = StartTime;
                _viewData.EndTime = EndTime;
            }

            return _viewData;
        }
    }

    /// <summary>
    /// Reads a city's march queue from "mrq". Every march gets the event's receive time and city
    /// id, and GetViewData later uses that id to find the start city.
    /// </summary>
    public class MarchEventData
    {
        public readonly List<MarchData> List = new List<MarchData>();

        public MarchEventData(SocketEventData data)
        {
            // CityId is set before the early return, so it is available even when "mrq" is
            // missing.
            CityId = data.GetInt("cid");
            var mrq = data.GetArray("mrq");
            if (mrq == null)
            {
                return;
            }
            foreach (JSONNode n in mrq)
            {
                var mrMarchData = new MarchData(n,data.ReceiveTime);
                mrMarchData.CityId = CityId;
                List.Add(mrMarchData);
            }
        }

        public int CityId { get; private set; }
    }

    /// <summary>
    /// Troops in a city, either a reinforcement or a defence entry. IsReinforce records which, and
    /// it also decides the key that Key reads.
    /// </summary>
    public class ReinforceData : BaseData
    {
        public ReinforceData(JSONNode data, bool isReinforce, int cityId)
            : base(data)
        {
            IsReinforce = isReinforce;
            CityId = cityId;
        }

        public bool IsReinforce { get; private set; }

        public bool IsAssaultTeam
        {
            get { return _data.ContainsKey("asid"); }
        }

        public string AssaultId
        {
            get { return GetCachedString("asid"); }
        }

        public int CityId { get; private set; }

        public string Key
        {
            // Reinforcements use "rkk", defence entries "dkk".
            get { return GetCachedString(IsReinforce ? "rkk" : "dkk"); }
        }

        public string ReinforceId
        {
            get { return GetCachedString("rid"); }
        }

        public UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }

        public ArrayData<UnitData> Units
        {
            get { return GetCached<ArrayData<UnitData>>("unt"); }
        }

        public int UnitCount
        {
            get
            {
                var count = 0;
                // Sums Total over Units.List, so it needs "unt" to be present.
                Units.List.ForEach(u => count += u.Total);
                return count;
            }
        }

        public int SurvivedUnitCount
        {
            get
            {
                var count = 0;
                Units.List.ForEach(u => count += u.Survived);
                return count;
            }
        }

        public bool HasHero
        {
            // An explicit "h" flag takes priority. Without it, the mail counts as having a hero
            // when a hero entry was parsed.
            get { return Contains("h") ? GetCachedBool("h") : Hero != null; }
        }

        public HeroData Hero
        {
            get {
                var heroData = GetCached<HeroData>("her");
                if (heroData != null)
                {
                    heroData.FantomId = heroData.ServerFantomId;
                }

                return heroData;
            }
        }

        public int FantomId
        {
            get { return GetCachedInt("fid"); }
        }
    }

    /// <summary>
    /// Reads the "rnf" array, or falls back to "def" when "rnf" is missing.
    /// </summary>
    public class ReinforceEventData
    {
        public readonly List<ReinforceData> List = new List<ReinforceData>();

        public ReinforceEventData(SocketEventData data)
        {
            CityId = data.GetInt("cid");
            var arr = data.GetArray("rnf");
            // Taken before arr is reassigned, so entries count as reinforcements only when "rnf"
            // itself was found, and "def" entries get false.
            var type = arr != null;
            if (arr == null)
            {
                arr = data.GetArray("def");
            }

            if(arr == null)
            {
                return; 
            }

            foreach (JSONNode n in arr)
            {
                List.Add(new ReinforceData(n, type, CityId));
            }

            // LeaderAllDefence is built from "dfl" only after an array was found. When neither
            // array exists it stays null, while CityId is still set.
            LeaderAllDefence = new ReinforceData(data.Data["dfl"], true, 0);
        }

        public int CityId { get; private set; }
        public ReinforceData LeaderAllDefence { get; private set; }
    }
}
