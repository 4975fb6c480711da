/*
 * Wraps server JSON for population, presents, quests, ratings, unit recovery, research and
 * resources in typed views. Classes deriving from BaseData expose properties that read a short key
 * from the wrapped node through the GetCached helpers, casting to an enum where needed. The
 * EventData classes take a SocketEventData, pull one array out of it and wrap each element in an
 * item class. Recovery and research items derive from TimerData and get the event's receive time,
 * so their end times allow for the delay since receipt. An absent array leaves the lists empty.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Server;

namespace Data
{
    /// <summary>
    /// Values are read once in the constructor and have private setters, so they are fixed after
    /// construction.
    /// </summary>
    public class PopulationData
    {
        public int Idle { get; private set; }

        public int Workers { get; private set; }

        public int Population { get; private set; }

        public PopulationData(SimpleJson.JSONNode data)
        {
            Idle = data["i"].AsInt;
            Workers = data["w"].AsInt;
            Population = data["p"].AsInt;
        }
    }

    /// <summary>
    /// The integer-to-enum casts in these properties are unchecked, so an id unknown to
    /// PresentType, MaterialClassType, UnitId or ResourceType yields an enum value with no named
    /// member.
    /// </summary>
    public class PresentData : BaseData
    {
        public PresentData(SimpleJson.JSONNode data) : base(data) {}

        public PresentType Type
        {
            get { return (PresentType) GetCachedInt("pid"); }
        }

        public int JewelryId
        {
            get { return GetCachedInt("jid"); }
        }

        public int MaterialId
        {
            get { return GetCachedInt("mid"); }
        }

        public MaterialClassType MaterialClassType
        {
            get { return (MaterialClassType) GetCachedInt("cid"); }
        }

        public int Value
        {
            get { return GetCachedInt("v"); }
        }

        public int ItemId
        {
            get { return GetCachedInt("iid"); }
        }

        public UnitId UnitId
        {
            get { return (UnitId) GetCachedInt("uid"); }
        }

        public ResourceType Resource
        {
            get { return (ResourceType) GetCachedInt("rid"); }
        }
    }

    public class QuestEventData
    {
        public readonly List<int> QuestIds = new List<int>();

        public QuestEventData(SocketEventData data, bool isClosedQuests = false)
        {
            // isClosedQuests selects the "qsd" array, otherwise "qsc"; each instance reads only
            // one of the two arrays.
            var list = data.GetArray(isClosedQuests ? "qsd" : "qsc");
            if (list != null)
            {
                foreach (SimpleJson.JSONNode node in list)
                {
                    // Each element contributes its "qid" in array order, and repeated ids are
                    // kept.
                    var id = node["qid"].AsInt;
                    QuestIds.Add(id);
                }
            }
        }
    }

    public class RatingsData : BaseData
    {
        public RatingsData(SimpleJson.JSONNode data) : base(data) {}

        public UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }

        /// <summary>
        /// Rating is read as a double here, while UserRatingsData reads its "r" as a float.
        /// </summary>
        public double Rating
        {
            get { return GetCachedDouble("r"); }
        }

        public string Place
        {
            get { return GetCachedString("pl"); }
        }
    }

    public class RatingsEventData
    {
        public readonly List<RatingsData> List = new List<RatingsData>();

        public RatingsEventData(SocketEventData data)
        {
            // The header fields are read before the array check, so they are set even when "rtn"
            // is absent and List stays empty.
            Type = (RatingType) data.GetInt("rid");
            Period = (RatingPeriodType) data.GetInt("pid");
            From = data.GetInt("f");
            Count = data.GetInt("c");
            Total = data.GetInt("t");

            var list = data.GetArray("rtn");
            if (list == null)
                return;

            // Count comes from the separate "c" value, so it can differ from List.Count.
            for (var i = 0; i < list.Count; ++i)
                List.Add(new RatingsData(list[i]));
        }

        public RatingType Type { get; private set; }

        public RatingPeriodType Period { get; private set; }

        public int From { get; private set; }

        public int Count { get; private set; }

        public int Total { get; private set; }
    }

    public class UserRatingsData : BaseData
    {
        public UserRatingsData(SimpleJson.JSONNode data) : base(data) {}

        public RatingType Type
        {
            get { return (RatingType) GetCachedInt("rid"); }
        }

        public float Rating
        {
            get { return GetCachedFloat("r"); }
        }

        public string Place
        {
            get { return GetCachedString("pl"); }
        }
    }

    public class UserRatingsEventData
    {
        public readonly List<UserRatingsData> List = new List<UserRatingsData>();

        public UserRatingsEventData(SocketEventData data)
        {
            // Period is set before the array check, so it is kept even for an event without "rtu".
            Period = (RatingPeriodType) data.GetInt("pid");
            var list = data.GetArray("rtu");
            if (list == null)
                return;

            for (var i = 0; i < list.Count; ++i)
                List.Add(new UserRatingsData(list[i]));
        }

        public RatingPeriodType Period { get; private set; }

        /// <summary>
        /// Linear search that returns the first entry whose Type matches, or null when none does;
        /// if a type appears twice, the later entry is never returned.
        /// </summary>
        public UserRatingsData GetRating(RatingType type)
        {
            for (var i = 0; i < List.Count; ++i)
            {
                var r = List[i];
                if (r.Type == type)
                    return r;
            }
            return null;
        }
    }

    public class RecoveryData : TimerData
    {
        public RecoveryData(SimpleJson.JSONNode data, DateTime receiveTime) : base(data, receiveTime) {}

        public UnitId Id
        {
            get { return (UnitId) GetCachedInt("uid"); }
        }

        public int Count
        {
            get { return GetCachedInt("c"); }
        }

        public string QueueKey
        {
            get { return GetCachedString("lkk"); }
        }

        /// <summary>
        /// The timer key is the queue key from "lkk" instead of the base value "0".
        /// </summary>
        public override string TimerKey
        {
            get { return QueueKey; }
        }

        public int RemoveCount
        {
            get { return GetCachedInt("cnt"); }
        }

        /// <summary>
        /// RecoveryEventData sets this only for queue entries that carry a nested "unt" array;
        /// otherwise it stays null.
        /// </summary>
        public Dictionary<UnitId, int> Units { get; set; }
    }

    public class RecoveryEventData
    {
        public readonly List<RecoveryData> UnitsList = new List<RecoveryData>();
        public readonly List<RecoveryData> QueueList = new List<RecoveryData>();
        public readonly List<RecoveryData> RemovedList = new List<RecoveryData>();


        /// <summary>
        /// Fills one list: UnitsList when the event has "unt", otherwise QueueList from "lrr". If
        /// neither array exists, all lists stay empty.
        /// </summary>
        public RecoveryEventData(SocketEventData data)
        {
            CityId = data.GetInt("cid");

            var list = data.GetArray("unt");
            if (list == null)
            {
                list = data.GetArray("lrr");
                if (list == null)
                    return;

                foreach (SimpleJson.JSONNode node in list)
                {
                    var recoveryData = new RecoveryData(node, data.ReceiveTime);
                    // Each queue entry may list its units by "uid" and "c"; Dictionary.Add throws
                    // if one entry repeats a "uid".
                    var unitsList = node["unt"] as SimpleJson.JSONArray;
                    if (unitsList != null)
                    {
                        recoveryData.Units = new Dictionary<UnitId, int>();
                        foreach (SimpleJson.JSONNode unit in unitsList)
                            recoveryData.Units.Add((UnitId) unit["uid"].AsInt, unit["c"].AsInt);
                    }

                    // The event's city id is copied onto every item, so each item carries its
                    // city.
                    recoveryData.CityId = CityId;
                    QueueList.Add(recoveryData);
                }
            }
            else
            {
                foreach (SimpleJson.JSONNode node in list)
                {
                    var recoveryData = new RecoveryData(node, data.ReceiveTime)
                    {
                        CityId = CityId
                    };
                    UnitsList.Add(recoveryData);
                }
            }
        }

        /// <summary>
        /// This overload routes the "unt" items into RemovedList instead of UnitsList; the other
        /// two lists stay empty.
        /// </summary>
        public RecoveryEventData(SocketEventData data, bool isRemove)
        {
            CityId = data.GetInt("cid");

            var list = data.GetArray("unt");
            if (list == null)
                return;

            foreach (SimpleJson.JSONNode node in list)
            {
                var recoveryData = new RecoveryData(node, data.ReceiveTime)
                {
                    CityId = CityId
                };
                RemovedList.Add(recoveryData);
            }
        }

        public int CityId { get; private set; }
    }

    public class ResearchData : TimerData
    {
        public ResearchData(SimpleJson.JSONNode data, DateTime receiveTime) : base(data, receiveTime) {}

        public ResearchType Type
        {
            get { return (ResearchType) GetCachedInt("rid"); }
        }

        public int Level
        {
            get { return GetCachedInt("l"); }
        }

        public string QueueKey
        {
            get { return GetCachedString("ekk"); }
        }

        public override string TimerKey
        {
            get { return QueueKey; }
        }

        /// <summary>
        /// Looks the research definition up by Type in the game dictionary, returning null for an
        /// unknown type instead of throwing.
        /// </summary>
        public DictionaryInfo.Research Research
        {
            get { return CoreBase.Game.Dictionary.Research.ContainsKey(Type) ? CoreBase.Game.Dictionary.Research[Type] : null; }
        }
    }

    public class ResearchEventData
    {
        public List<ResearchData> List = new List<ResearchData>();

        public ResearchEventData(SocketEventData data)
        {
            SimpleJson.JSONArray researches = null;
            if (data.Data.ContainsKey("rsc"))
                researches = data.Data["rsc"].AsArray;

            // When both keys are present, "rsq" wins because it is checked second and overwrites
            // researches.
            if (data.Data.ContainsKey("rsq"))
                researches = data.Data["rsq"].AsArray;

            if (researches == null)
                return;

            foreach (SimpleJson.JSONNode node in researches)
                List.Add(new ResearchData(node, data.ReceiveTime));
        }
    }

    public class ResourcesData : BaseData
    {
        public readonly Dictionary<ResourceType, int> Resources = new Dictionary<ResourceType, int>();

        public ResourcesData(SimpleJson.JSONNode data) : base(data)
        {
            // The node itself is expected to be an array; if AsArray yields null, the dictionary
            // stays empty.
            var list = data.AsArray;
            if (list == null)
                return;

            foreach (SimpleJson.JSONNode node in list)
            {
                var rid = (ResourceType) node["rid"].AsInt;
                var value = node["v"].AsInt;
                // Indexer assignment keeps the last value for a repeated id. For example, entries
                // rid 1 v 5 and rid 1 v 7 leave Resources holding 7 for that resource.
                Resources[rid] = value;
            }
        }
    }
}
