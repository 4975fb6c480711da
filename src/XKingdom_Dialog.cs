/*
 * Five kingdom dialog texts. Each is fetched from Language.listId by its fixed id key on every
 * read and cast to string, with no caching.
 */
using SimpleJson;

/// <summary>
/// Texts of language.json for Kingdom_Dialog.
/// </summary>
public class XKingdom_Dialog
{
    public string Win_Name
    {
        get { return (string) Language.listId["id24503"]; }
    }

    public string Connected_Win_Name_DataOfKingdom
    {
        get { return (string) Language.listId["id24504"]; }
    }

    public string Connected_Win_Name_KingdomSearch
    {
        get { return (string) Language.listId["id24505"]; }
    }

    /// <summary>
    /// The range 1 to 175 appears only in the name; nothing here checks a kingdom number.
    /// </summary>
    public string EnterNumberOfKingdomFrom1UpTo175
    {
        get { return (string) Language.listId["id24506"]; }
    }

    public string YouEnteredWrongKingdomNumber
    {
        get { return (string) Language.listId["id24507"]; }
    }
}
