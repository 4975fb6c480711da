/*
 * A Google Play achievement's progress as the server counts it (ach.upd): {gid: achievement id,
 * ss: steps counted by the server, cs: steps counted by the client, v: value}.
 */
using Data;

public class AchievementData : BaseData
{
    public AchievementData(SimpleJson.JSONNode data)
        : base(data)
    {
    }

    public string GoogleAchievementID
    {
        get { return GetCachedString("gid"); }
    }

    public int ServerSteps
    {
        get { return GetCachedInt("ss"); }
    }

    public int ClientSteps
    {
        get { return GetCachedInt("cs"); }
    }

    public int Value
    {
        get { return GetCachedInt("v"); }
    }
}
