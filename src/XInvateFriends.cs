/// <summary>
/// Supplies two invitation strings, each looked up in Language.listId on every read.
/// </summary>
public class XInvateFriends
{
    public string JoinTheGame { get{  return (Language.listId["id12606"]); } }
    public string PlayWithYourFriends { get{  return (Language.listId["id12605"]); } }
}
