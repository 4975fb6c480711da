/*
 * Supplies watchtower dialog text: tab titles, search filter labels, the upgrade bonus popup and
 * two lists for it. Single labels are fetched from Language.listId on every read, while
 * UpgradeBonus_BonusList and UpgradeBonus_LevelList are built on first read and then cached for
 * the life of the instance. Both lists hold seventeen entries, so an index valid for one is valid
 * for the other, and each entry's index is set by the order of the Add calls.
 */
using SimpleJson;

public class XWatchTower_Dialog
{
	public XWatchTower_Dialog ()
	{
	}

	public string	League	{get{ return Language.listId [ "id1960"];}}
	public string	From4To6Levels	{get{ return Language.listId [ "id2789"];}}
	public string	Tab_Navigator	{get{ return Language.listId [ "id1051"];}}
	public string	CapturedByPlayer	{get{ return Language.listId [ "id1055"];}}
	public string	BuildingType	{get{ return Language.listId [ "id1052"];}}
	public string	RadiusSearch	{get{ return Language.listId [ "id1057"];}}
	public string	MoreBtn_Text	{get{ return Language.listId [ "id7563"];}}
	public string	Found	{get{ return Language.listId [ "id1058"];}}
	public string	LocationNotCaptured	{get{ return Language.listId [ "id1056"];}}
	public string	SelectCityLevel	{get{ return Language.listId [ "id1061"];}}
	/// <summary>
	/// The singular UpgradeBonus_WinName, UpgradeBonus_Level and UpgradeBonus_Bonus read id7564 to
	/// id7566 and are distinct from the entries in the two lists below.
	/// </summary>
	public string	UpgradeBonus_WinName	{get{ return Language.listId [ "id7564"];}}
	public string	Tab_Info	{get{ return Language.listId [ "id1050"];}}
	public string	UpgradeBonus_Level	{get{ return Language.listId [ "id7565"];}}
	public string	MarchTroops	{get{ return Language.listId [ "id8104"];}}
	public string	MoreBtn	{get{ return Language.listId [ "id7562"];}}
	public string	City	{get{ return Language.listId [ "id2788"];}}
	public string	BuildingLevel	{get{ return Language.listId [ "id1053"];}}
	public string	TroopsYeldingResources	{get{ return Language.listId [ "id8103"];}}
	public string	AllLevel	{get{ return Language.listId [ "id8102"];}}
	public string	SelectTypeOfLocation	{get{ return Language.listId [ "id1060"];}}
	public string	Level	{get{ return Language.listId [ "id2802"];}}
	public string	SelectLocationLevel	{get{ return Language.listId [ "id1062"];}}
	public string	UpgradeBonus_Bonus	{get{ return Language.listId [ "id7566"];}}
	public string	Coordinates	{get{ return Language.listId [ "id12023"];}}
	public string	Distance	{get{ return Language.listId [ "id1059"];}}
	public string	LeftTime	{get{ return Language.listId [ "id11886"];}}
	
	
	/// <summary>
	/// Backing field for the lazy bonus list; null until the first read, after which it holds the
	/// same array for every later call.
	/// </summary>
	private	JSONArray	_UpgradeBonus_BonusList;
	public	JSONArray	UpgradeBonus_BonusList{
		get{
			// Returning the stored array skips the lookups on later reads, so text fetched at
			// first access stays even if Language.listId changes, and edits a caller makes to the
			// array are seen by every reader.
			if( _UpgradeBonus_BonusList != null ) {return _UpgradeBonus_BonusList;}
			_UpgradeBonus_BonusList = new JSONArray ();
			_UpgradeBonus_BonusList.Add (Language.listId [ "id7579"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id7580"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id7581"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id7582"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id7583"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id7584"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id7585"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id7586"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id7587"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id7588"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id7589"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id7590"]);
			// Indices 12 to 16 come from a second key block, id11983 to id11987, after the twelve
			// keys id7579 to id7590 at indices 0 to 11; inserting an entry shifts the index of
			// every later one.
			_UpgradeBonus_BonusList.Add (Language.listId [ "id11983"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id11984"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id11985"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id11986"]);
			_UpgradeBonus_BonusList.Add (Language.listId [ "id11987"]);
			return _UpgradeBonus_BonusList;
		}
	}
	
	
	private	JSONArray	_UpgradeBonus_LevelList;
	public	JSONArray	UpgradeBonus_LevelList{
		get{
			// Same lazy pattern as the bonus list: built once, then the cached array is returned.
			if( _UpgradeBonus_LevelList != null ) {return _UpgradeBonus_LevelList;}
			_UpgradeBonus_LevelList = new JSONArray ();
			// Index 0 is id7567 and index 11 is id7578; like the bonus list, twelve keys from one
			// block are followed by five from id11978 to id11982, seventeen entries in all.
			_UpgradeBonus_LevelList.Add (Language.listId [ "id7567"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id7568"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id7569"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id7570"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id7571"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id7572"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id7573"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id7574"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id7575"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id7576"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id7577"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id7578"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id11978"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id11979"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id11980"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id11981"]);
			_UpgradeBonus_LevelList.Add (Language.listId [ "id11982"]);
			return _UpgradeBonus_LevelList;
		}
	}
	
}
