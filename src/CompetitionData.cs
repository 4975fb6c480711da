/*
 * Holds one competition as received from the server. Scalar fields are read on demand through the
 * base class's cached getters by short keys. The constructor eagerly parses the nested arrays
 * (check points, rules, winners, members, descriptions, items, monsters and kingdom pairs) into
 * the public collections. How members are parsed depends on the competition type and on any copy
 * of the same competition already stored for the current user. WinnersSortedByPlaces expands the
 * place-range winner entries into one entry per place, and GetCaption picks the caption for the
 * current language.
 */
using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class CompetitionData : TimerData
{
    /// <summary>
    /// Built from each rul element: rid is cast to the rule type and v is read as an integer.
    /// </summary>
    public struct RuleData
    {
        public CompetitionRuleType Type;
        public int Value;
    }

    /// <summary>
    /// Read from key eid; ParseMembers uses it to find this competition among the user's stored
    /// competitions.
    /// </summary>
    public int TimerId
    {
        get { return GetCachedInt("eid"); }
    }

    public CompetitionsType CompetitionsType
    {
        get { return (CompetitionsType) GetCachedInt("tid"); }
    }

    public CompetitionStatus CompetitionStatus
    {
        get { return (CompetitionStatus) GetCachedInt("sid"); }
    }

    public CompetitionLeagueType LeagueType
    {
        get { return (CompetitionLeagueType) GetCachedInt("lid"); }
    }

    public string ImageUrl
    {
        get { return GetCachedString("url"); }
    }

    public string IconUrl
    {
        get { return GetCachedString("irl"); }
    }

    public ArrayData<CaptionData> Caption
    {
        get { return GetCached<ArrayData<CaptionData>>("cap"); }
    }

    public int CurrentCheckPointid
    {
        get { return GetCachedInt("cur"); }
    }

    public double Points
    {
        get { return GetCachedDouble("p"); }
    }

    public string Place
    {
        get { return GetCachedString("pl"); }
    }

    public double PointsValue
    {
        get { return GetCachedDouble("v"); }
    }

    public int CheckPointId
    {
        get { return GetCachedInt("pid"); }
    }

    public int Total
    {
        get { return GetCachedInt("tot"); }
    }

    /// <summary>
    /// Keyed by each check point's PointId, so a later entry with the same id replaces an earlier
    /// one.
    /// </summary>
    public readonly Dictionary<int, CompetitionCheckPoint> CheckPoints = new Dictionary<int, CompetitionCheckPoint>();

    public readonly List<RuleData> Rules = new List<RuleData>();
    public bool IsSpecialKingdomCompetition
    {
        get { return GetCachedBool("kb"); }
    }

    /// <summary>
    /// Key ft holds a Unix time, converted to local time by Helper.UnixTimeToLocal.
    /// </summary>
    public DateTime FinishTime
    {
        get { return Helper.UnixTimeToLocal(GetCachedUInt("ft")); }
    }

    /// <summary>
    /// Maps a language code to its text, filled from des; a repeated language keeps the last text.
    /// </summary>
    public readonly Dictionary<string, string> Description = new Dictionary<string, string>();

    /// <summary>
    /// Item counts keyed by the bonus type in k; a repeated key keeps the last v.
    /// </summary>
    public readonly Dictionary<BonusType, int> ItemsList = new Dictionary<BonusType, int>();
    
    public readonly List<CompetitionWinnerData> WinnersPlaces = new List<CompetitionWinnerData>();
    
    /// <summary>
    /// Filled only for personal boss fights; guild races and guild boss fights fill Alliances
    /// instead, see ParseMembers.
    /// </summary>
    public readonly List<UserCompetitionMemberData> Members = new List<UserCompetitionMemberData>();

    public readonly List<AllianceCompetitionMemberData> Alliances = new List<AllianceCompetitionMemberData>();

    public readonly List<CompetitionMonsterData> Monsters = new List<CompetitionMonsterData>();

    public readonly List<CompetitionKingdomsPair> OwnKingdomsPair = new List<CompetitionKingdomsPair>();

    public readonly List<CompetitionKingdomsPair> OtherKingdomsPairs = new List<CompetitionKingdomsPair>();

    public CompetitionKingdomsPair InfoPair
    {
        get { return GetCached<CompetitionKingdomsPair>("pr"); }
    }

    public CompetitionBonusesData Bonuses
    {
        get { return GetCached<CompetitionBonusesData>("bns"); }
    }

    public ArrayData<PresentData> Presents
    {
        get { return GetCached<ArrayData<PresentData>>("prs"); }
    }

    public bool ReceivedPresents
    {
        get { return GetCachedBool("rp"); }
    }

    /// <summary>
    /// Each nested array below is optional; a missing or non-array key leaves its collection empty.
    /// </summary>
    public CompetitionData(SimpleJson.JSONNode data, DateTime receiveTime) : base(data, receiveTime)
    {
        SimpleJson.JSONArray pnt = data["pnt"].AsArray;

        if (pnt != null)
        {
            foreach (SimpleJson.JSONNode node in pnt)
            {
                CompetitionCheckPoint checkPoint = new CompetitionCheckPoint(node);

                CheckPoints[checkPoint.PointId] = checkPoint;
            }
        }

        SimpleJson.JSONArray rul = data["rul"].AsArray;

        if (rul != null)
        {
            foreach (SimpleJson.JSONNode node in rul)
            {
                Rules.Add(new RuleData {Type = (CompetitionRuleType) node["rid"].AsInt, Value = node["v"].AsInt});
            }
        }

        SimpleJson.JSONArray wnr = _data["win"].AsArray;

        if (wnr != null)
        {
            foreach (SimpleJson.JSONNode node in wnr)
            {
                CompetitionWinnerData winner = new CompetitionWinnerData(node);

                WinnersPlaces.Add(winner);
            }
        }

        // ParseMembers reads TimerId and CompetitionsType through the cached getters while still
        // inside the constructor.
        ParseMembers();

        SimpleJson.JSONArray des = data["des"].AsArray;

        if (des != null)
        {
            foreach (SimpleJson.JSONNode node in des)
            {
                Description[node["l"]] = node["t"];
            }
        }

        SimpleJson.JSONArray il = data["il"].AsArray;

        if (il != null)
        {
            foreach (SimpleJson.JSONNode node in il)
            {
                ItemsList[(BonusType) node["k"].AsInt] = node["v"].AsInt;
            }
        }

        SimpleJson.JSONArray mns = data["mns"].AsArray;

        if (mns != null)
        {
            foreach (SimpleJson.JSONNode node in mns)
            {
                CompetitionMonsterData monster = new CompetitionMonsterData(node);

                Monsters.Add(monster);
            }
        }

        SimpleJson.JSONArray own = data["own"].AsArray;

        if (own != null)
        {
            foreach (SimpleJson.JSONNode node in own)
            {
                CompetitionKingdomsPair pair = new CompetitionKingdomsPair(node);

                OwnKingdomsPair.Add(pair);
            }
        }

        SimpleJson.JSONArray pairs = data["pairs"].AsArray;

        if (pairs != null)
        {
            foreach (SimpleJson.JSONNode node in pairs)
            {
                CompetitionKingdomsPair pair = new CompetitionKingdomsPair(node);

                OtherKingdomsPairs.Add(pair);
            }
        }
    }

    /// <summary>
    /// Returns the first caption whose Language equals LanguageInitializer.currentLang, or an empty
    /// string when there is no caption array or no entry for that language.
    /// </summary>
    public string GetCaption()
    {
        if (Caption == null)
        {
            return string.Empty;
        }

        foreach (CaptionData data in Caption.List)
        {
            if (data.Language == LanguageInitializer.currentLang)
            {
                return data.Caption;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Chooses how to read the mem entries by competition type. The type of an already stored
    /// competition with the same TimerId wins, then this object's own type, and when that is
    /// UNDEFINED the members are read as personal boss fight users. Any other type parses no
    /// members.
    /// </summary>
    private void ParseMembers()
    {
        SimpleJson.JSONArray members = _data["mem"].AsArray;

        if (members == null)
        {
            return;
        }

        // Reads the global user's competitions, so CoreBase.Game.User must be reachable during
        // construction; an unknown TimerId gives null.
        CompetitionData competition = CoreBase.Game.User.Competitions.ContainsKey(TimerId) ? CoreBase.Game.User.Competitions[TimerId] : null;
        // Example: an update whose tid is UNDEFINED for a stored guild race still fills Alliances,
        // because the stored copy's type wins.
        CompetitionsType type = competition != null ? competition.CompetitionsType : CompetitionsType != CompetitionsType.UNDEFINED ? CompetitionsType : CompetitionsType.PersonalBossFight;

        switch (type)
        {
            case CompetitionsType.PersonalBossFight:
                foreach (SimpleJson.JSONNode node in members)
                {
                    var userMember = new UserCompetitionMemberData(node);

                    Members.Add(userMember);
                }

                break;
            case CompetitionsType.GuildsRace:
            case CompetitionsType.GuildBossFight:
                foreach (SimpleJson.JSONNode node in members)
                {
                    var allianceMember = new AllianceCompetitionMemberData(node);

                    Alliances.Add(allianceMember);
                }

                break;
        }
    }

    /// <summary>
    /// Returns one entry per place, where index p-1 holds the winner entry whose Min..Max range
    /// covers place p. The length is the largest Max, and an empty WinnersPlaces gives an empty
    /// list.
    /// </summary>
    public List<CompetitionWinnerData> WinnersSortedByPlaces()
    {
        int maxPlace = WinnersPlaces.Count > 0 ? WinnersPlaces[0].Max : 0;

        for (int i = 0; i < WinnersPlaces.Count; i++)
        {
            if (WinnersPlaces[i].Max > maxPlace)
            {
                maxPlace = WinnersPlaces[i].Max;
            }
        }

        // Pre-sized with nulls so the range loop can assign by index; places are 1-based, so Min
        // must be at least 1.
        List<CompetitionWinnerData> winners = new List<CompetitionWinnerData>(new CompetitionWinnerData[maxPlace]);

        foreach (CompetitionWinnerData data in WinnersPlaces)
        {
            for (int i = data.Min; i <= data.Max; i++)
            {
                winners[i - 1] = data;
            }
        }

        // Gaps are filled only if some place stayed null: leading gaps take the first non-null
        // entry, and later gaps take the nearest entry before them. Example: ranges 2..2 (A) and
        // 4..5 (B) give [null, A, null, B, B], which becomes [A, A, A, B, B].
        foreach (CompetitionWinnerData winner in winners)
        {
            if (winner == null)
            {
                CompetitionWinnerData firstKeyedData = null;

                for (int i = 0; i < winners.Count; i++)
                {
                    if (winners[i] != null)
                    {
                        firstKeyedData = winners[i];

                        break;
                    }
                }

                if (firstKeyedData != null)
                {
                    for (int i = 0; i < winners.Count; i++)
                    {
                        if (winners[i] == null)
                        {
                            winners[i] = firstKeyedData;
                        }
                        else
                        {
                            firstKeyedData = winners[i];
                        }
                    }
                }

                // One pass fills every gap, so the outer loop stops at the first null it finds.
                break;
            }
        }

        return winners;
    }
}
