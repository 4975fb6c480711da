/// <summary>
/// Supplies four localized texts for a screen: each getter looks up Language.listId with its own
/// fixed key on every read and returns the result, keeping no state between calls.
/// </summary>
public class XAlliance_PlayerIn_TransferPower_Screen
{

    public string Win_Name
    {
        get
        {
            return ((Language.listId["id2159"]));
        }
    }

    public string NoMembersInClan
    {
        get
        {
            return ((Language.listId["id7745"]));
        }
    }

    public string NoPlayerInClan
    {
        get
        {
            return ((Language.listId["id7747"]));
        }
    }

    public string Position
    {
        get
        {
            return ((Language.listId["id2160"]));
        }
    }
}
