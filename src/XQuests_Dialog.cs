/*
 * Supplies quest window text: single labels read straight from Language.listId on each access,
 * plus QuestsCategory, a list of eight category names built once from keys id1091 to id1098 and
 * reused afterwards.
 */
using SimpleJson;

public class XQuests_Dialog
{
	public XQuests_Dialog ()
	{
	}

	public string	Win_Name	{get{ return Language.listId [ "id1926"];}}
	public string	Done	{get{ return Language.listId [ "id1921"];}}
	public string	Recommended	{get{ return Language.listId [ "id1920"];}}
	public string	Connected_Win_Name	{get{ return Language.listId [ "id1927"];}}
	public string	QuestReward	{get{ return Language.listId [ "id1928"];}}
	
	
	private	JSONArray	_QuestsCategory;
	public	JSONArray	QuestsCategory{
		get{
			// Later reads return the cached array as is, so changes to Language.listId do not
			// reach it, and any edit a caller makes to the array is seen by every later reader.
			if( _QuestsCategory != null ) {return _QuestsCategory;}
			_QuestsCategory = new JSONArray ();
			_QuestsCategory.Add (Language.listId [ "id1091"]);
			_QuestsCategory.Add (Language.listId [ "id1092"]);
			_QuestsCategory.Add (Language.listId [ "id1093"]);
			_QuestsCategory.Add (Language.listId [ "id1094"]);
			_QuestsCategory.Add (Language.listId [ "id1095"]);
			_QuestsCategory.Add (Language.listId [ "id1096"]);
			_QuestsCategory.Add (Language.listId [ "id1097"]);
			_QuestsCategory.Add (Language.listId [ "id1098"]);
			return _QuestsCategory;
		}
	}
	
}
