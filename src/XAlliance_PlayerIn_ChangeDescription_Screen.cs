/// <summary>
/// Supplies two localized strings, each looked up in Language.listId by a fixed key and cast to
/// string on every read.
/// </summary>
public class XAlliance_PlayerIn_ChangeDescription_Screen {
    public string Win_Name
    {
        get
        {
            return (string)Language.listId["id2155"];
        }
    }

    public string DescriptionOfClanUpTo50Symbols
    {
        get
        {
            return (string)Language.listId["id2156"];
        }
    }
}
