/*
 * Reports resources sent between players: Receiver comes from "usr", Sender from "snd", and the
 * amounts per resource type from "rss".
 */
using Data;
using SimpleJson;

public class ResourcesMailData : BaseData
{
    public ResourcesMailData(JSONNode data)
        : base(data)
    {
    }

    public UserData Receiver
    {
        get { return GetCached<UserData>("usr"); }
    }

    public UserData Sender
    {
        get { return GetCached<UserData>("snd"); }
    }

    public BattleResourceData Resources
    {
        get { return GetCached<BattleResourceData>("rss"); }
    }
}
