/*
 * Describes two kingdoms paired in a competition, with their points and the per-pair rule values
 * read from sts, kept sorted by rule type.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

public class CompetitionKingdomsPair : BaseData
{
    public struct RuleData
    {
        public CompetitionRuleType Type;
        public double Value;
    }

    public readonly List<RuleData> Rules = new List<RuleData>();

    /// <summary>
    /// Each id and points getter falls back to the other kingdom's key when its own is absent, so a
    /// record with only kid2 reports that id for both kingdoms.
    /// </summary>
    public int KingdomId1
    {
        get { return _data.ContainsKey("kid1") ? GetCachedInt("kid1") : GetCachedInt("kid2"); }
    }

    public double KingdomPoints1
    {
        get { return _data.ContainsKey("k1p") ? GetCachedDouble("k1p") : GetCachedDouble("k2p"); }
    }

    public int KingdomId2
    {
        get { return _data.ContainsKey("kid2") ? GetCachedInt("kid2") : GetCachedInt("kid1"); }
    }

    public double KingdomPoints2
    {
        get { return _data.ContainsKey("k2p") ? GetCachedDouble("k2p") : GetCachedDouble("k1p"); }
    }

    public CompetitionKingdomsPair(JSONNode data) : base(data)
    {
        JSONArray sts = data["sts"].AsArray;

        if (sts != null)
        {
            foreach (JSONNode node in sts)
            {
                Rules.Add(new RuleData {Type = (CompetitionRuleType) node["rid"].AsInt, Value = node["v"].AsDouble});
            }

            // Orders rules by the enum's underlying value, ascending.
            Rules.Sort((x, y) => x.Type.CompareTo(y.Type));
        }
    }
}
