/// <summary>
/// Класс описывающий диалоговое окно Alliance_PlayerIn_MessageToAllClanParticipants_Screen
/// </summary>
public class XAlliance_PlayerIn_MessageToAllClanParticipants_Screen
{
    /// <summary>
    /// (string) Получение переменной в language.json id11368 "There is not any message yet".
    /// </summary>
    public string NoMessagesOnWall { get { return (string)Language.listId["id11368"]; } }
    /// <summary>
    /// (string) Получение переменной в language.json id2108 "Message to all clan participants". 
    /// </summary>
    public string Win_Name { get { return (string)Language.listId["id2108"]; } }
    /// <summary>
    /// (string) Получение переменной в language.json id2111 "Subject".
    /// </summary>
    public string Subject { get { return (string)Language.listId["id2111"]; } }
    /// <summary>
    /// (string) Получение переменной в language.json id2110 "To whom".
    /// </summary>
    public string ToWhom { get { return (string)Language.listId["id2110"]; } }
    /// <summary>
    /// (string) Получение переменной в language.json id2112 "Text of message".
    /// </summary>
    public string TextOfMessage { get { return (string)Language.listId["id2112"]; } }
    /// <summary>
    /// (string) Получение переменной в language.json id2113 "All participants of clan".
    /// </summary>
    public string AllParticipantsOfClan { get { return (string)Language.listId["id2113"]; } }
    /// <summary>
    /// (string) Получение переменной в language.json id2109 "Send message to all clan participants".
    /// </summary>
    public string SendMessageToAllClanParticipants { get { return (string)Language.listId["id2109"]; } }
}
