/*
 * Competition monster record. It adds level, hit power, health, media links and hit and kill
 * presents to the inherited points and place, and its constructor builds language-keyed name and
 * description maps.
 */
using System.Collections.Generic;
using Data;
using SimpleJson;

public class CompetitionMonsterData : CompetitionMemberData
{
    public int Id
    {
        get { return GetCachedInt("mid"); }
    }

    public int Level
    {
        get { return GetCachedInt("lv"); }
    }

    public int HitPower
    {
        get { return GetCachedInt("ap"); }
    }

    public double MaxHealth
    {
        get { return GetCachedDouble("mh"); }
    }

    public readonly Dictionary<string, string> Names = new Dictionary<string, string>();

    public readonly Dictionary<string, string> Descriptions = new Dictionary<string, string>();

    public string ModelUrl
    {
        get { return GetCachedString("m"); }
    }

    /// <summary>
    /// Reads key p, the same key the inherited Points property reads as a double.
    /// </summary>
    public string PreviewUrl
    {
        get { return GetCachedString("p"); }
    }

    public string LocationPreviewUrl
    {
        get { return GetCachedString("lprp"); }
    }

    public string SoundUrl
    {
        get { return GetCachedString("s"); }
    }

    public ArrayData<PresentData> MonsterHitPresents
    {
        get { return GetCached<ArrayData<PresentData>>("hit"); }
    }

    public ArrayData<PresentData> MonsterKillPresents
    {
        get { return GetCached<ArrayData<PresentData>>("kil"); }
    }

    /// <summary>
    /// Each nam and des element maps its language l to text t; a repeated language keeps the last
    /// text, and a missing array leaves the map empty.
    /// </summary>
    public CompetitionMonsterData(JSONNode data) : base(data)
    {
        JSONArray names = data["nam"].AsArray;

        if (names != null)
        {
            foreach (JSONNode node in names)
            {
                Names[node["l"]] = node["t"];
            }
        }

        JSONArray des = data["des"].AsArray;

        if (des != null)
        {
            foreach (JSONNode node in des)
            {
                Descriptions[node["l"]] = node["t"];
            }
        }
    }
}
