/// <summary>
/// Класс описывающий диалоговое окно Blacklist_Dialog
/// </summary>
public class XBlacklist_Dialog
{
    /// <summary>
    /// (string) Получение переменной в language.json id1925 "Blacklist".
    /// </summary>
    public string Win_Name { get { return (string)Language.listId["id1925"]; } }
    /// <summary>
    /// (string) Получение переменной в language.json id2493 "Contacts not found".
    /// </summary>
    public string ContactsNotFound { get { return (string)Language.listId["id2493"]; } }
    /// <summary>
    /// (string) Получение переменной в language.json id2416 "User is blocked!".
    /// </summary>
    public string PlayerIsBlocked { get { return (string)Language.listId["id2416"]; } }
    /// <summary>
    /// (string) Получение переменной в language.json id2418 "Comment to contact".
    /// </summary>
    public string CommentToContact { get { return (string)Language.listId["id2418"]; } }
    /// <summary>
    /// (string) Получение переменной в language.json id2417 "Blocked user won't send you letters and you won't see his chat messages. To unlock user contact, tap one more times.".
    /// </summary>
    public string BlockedUserWontSendYouLettersAndYouWontSeeHisChatMessages { get { return (string)Language.listId["id2417"]; } }
}
