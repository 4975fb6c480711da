/*
 * Builds one VIP level from JSON: its id, the points it needs, and a dictionary of boosts keyed by
 * boost type. VipLevelBoostData parses each boost from one element of the "boosts" array.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

public class VipLevel
{
    public VipLevel(JSONNode data)
    {
        Id = data["id"].AsInt;
        Points = data["points"].AsInt;
        Boosts = new Dictionary<BoostType, VipLevelBoostData>();

        foreach (JSONNode boost in data["boosts"].AsArray)
        {
            var boostData = new VipLevelBoostData(boost);
            // Dictionary.Add throws on a repeated key, so two boosts of the same type in one level
            // make construction fail.
            Boosts.Add(boostData.BoostType, boostData);
        }
    }

    public int Id { get; private set; }
    public int Points { get; private set; }

    public Dictionary<BoostType, VipLevelBoostData> Boosts { get; set; }
}

public class VipLevelBoostData
{
    public VipLevelBoostData(JSONNode boost)
    {
        Name = (string) boost["name"];
        BoostType = (BoostType) boost["boostType"].AsInt;
        BoostValue = boost["boostValue"].AsFloat;
        SortId = boost["sortId"].AsInt;
    }

    public string Name { get; private set; }
    public BoostType BoostType { get; private set; }
    public float BoostValue { get; private set; }
    public int SortId { get; private set; }
}
