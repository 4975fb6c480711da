
/// <summary>
/// Supplies the chat window's labels and tab titles, each property reading one fixed key from
/// Language.listId at the moment it is read; the empty constructor means creating an instance never
/// touches the table.
/// </summary>
public class XChat_Dialog
{
	public XChat_Dialog ()
	{
	}

	public string	SendResources	{get{ return Language.listId [ "id2502"];}}
	public string	SendGift	{get{ return Language.listId [ "id2503"];}}
	public string	SendMessage	{get{ return Language.listId [ "id2499"];}}
	public string	Tab_Alliance	{get{ return Language.listId [ "id1076"];}}
	public string	CopyName	{get{ return Language.listId [ "id2498"];}}
	public string	Alliance	{get{ return Language.listId [ "id2497"];}}
	/// <summary>
	/// Connected_Win_Name and Win_Name read keys separate from the like-named properties of the
	/// embassy and quests classes, so editing one of these keys leaves those untouched.
	/// </summary>
	public string	Connected_Win_Name	{get{ return Language.listId [ "id2496"];}}
	public string	Tab_All	{get{ return Language.listId [ "id1077"];}}
	public string	Win_Name	{get{ return Language.listId [ "id1048"];}}
	public string	ToBlackList	{get{ return Language.listId [ "id2500"];}}
	public string	Tab_Chief	{get{ return Language.listId [ "id11556"];}}
	public string	SendReinforcement	{get{ return Language.listId [ "id2504"];}}
	public string	Tab_EnemyKingdom	{get{ return Language.listId [ "id11659"];}}
	public string	ThisChatIsForAllianceMembersCreateOneOrJoinTheExisting	{get{ return Language.listId [ "id1078"];}}
	public string	Tab_MyKingdom	{get{ return Language.listId [ "id11658"];}}
	
}
