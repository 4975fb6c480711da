/// <summary>
/// Returns two localized strings, each fetched from Language.listId by a fixed key and cast to
/// string on every access.
/// </summary>
public class XAlliance_PlayerIn_GiftToClansman_Screen {
    public string Win_Name
    {
        get
        {
            return (string)Language.listId["id217"];
        }
    }

    public string GiftForN
    {
        get
        {
            return (string)Language.listId["id218"];
        }
    }
}
