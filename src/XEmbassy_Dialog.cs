
/// <summary>
/// Supplies the embassy dialog's text, including reinforcement summaries, the onslaught tab and
/// capacity warnings, with each property reading one fixed key from Language.listId on every access
/// and nothing cached.
/// </summary>
public class XEmbassy_Dialog
{
	public XEmbassy_Dialog ()
	{
	}

	/// <summary>
	/// This and TownCannotHostSelectedNumberWarriors_Spaces below read separate keys, id11551 and
	/// id11552, so their texts are kept independently.
	/// </summary>
	public string	TownCannotHostSelectedNumberWarriors	{get{ return Language.listId [ "id11551"];}}
	public string	Player	{get{ return Language.listId [ "id2387"];}}
	public string	MembersOfReinforcement	{get{ return Language.listId [ "id2394"];}}
	public string	Hero	{get{ return Language.listId [ "id2392"];}}
	public string	City	{get{ return Language.listId [ "id2391"];}}
	public string	ForcesInReinforcements	{get{ return Language.listId [ "id2395"];}}
	public string	TownCannotHostSelectedNumberWarriors_Spaces	{get{ return Language.listId [ "id11552"];}}
	public string	Tab_Reinforcements	{get{ return Language.listId [ "id2385"];}}
	public string	TotalNumberOfForcesInReinforcements	{get{ return Language.listId [ "id2389"];}}
	public string	Tab_ReadyForOnslaught	{get{ return Language.listId [ "id6247"];}}
	public string	Warriors	{get{ return Language.listId [ "id2388"];}}
	/// <summary>
	/// HeroIsMissing reads id216, outside the id2384 to id2395 range most of this class uses, so a
	/// search by that range misses it.
	/// </summary>
	public string	HeroIsMissing	{get{ return Language.listId [ "id216"];}}
	public string	Power	{get{ return Language.listId [ "id2386"];}}
	public string	NoReinforcements	{get{ return Language.listId [ "id1795"];}}
	public string	TotalForcesReadyForOnslaught	{get{ return Language.listId [ "id6248"];}}
	public string	Tab_Info	{get{ return Language.listId [ "id2384"];}}
	public string	Connected_Win_Name	{get{ return Language.listId [ "id2390"];}}
	
}
