/*
 * Four texts for the clan enlistment screen. Each is read from Language.listId by a fixed id key
 * on every access and cast to string; nothing is cached.
 */
using SimpleJson;

/// <summary>
/// Texts of language.json for Alliance_PlayerIn_EnlistmentToClan_Screen.
/// </summary>
public class XAlliance_PlayerIn_EnlistmentToClan_Screen
{
    public string DoYouWantToChangeEnlistmentRules
    {
        get { return (string) Language.listId["id24517"]; }
    }

    public string WithOpenEnlistmentPlayersWhoAppliedToJoinClanWillBeAcceptedAutomatically
    {
        get { return (string) Language.listId["id24518"]; }
    }

    public string ClosedEnlistment
    {
        get { return (string) Language.listId["id24519"]; }
    }

    public string OpenedEnlistment
    {
        get { return (string) Language.listId["id24520"]; }
    }
}
