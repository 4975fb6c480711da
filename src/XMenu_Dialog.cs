
/// <summary>
/// Supplies the labels of main menu entries such as settings, research, roulette, promo codes and
/// account, each property indexing Language.listId with its own fixed key whenever it is read. The
/// class keeps no fields and its constructor is empty, so any instance returns the same text as any
/// other.
/// </summary>
public class XMenu_Dialog
{
	public XMenu_Dialog ()
	{
	}

	/// <summary>
	/// Rating is spaced unlike its neighbours but works the same way: a fresh lookup of one key on
	/// every read.
	/// </summary>
	public string Rating { get{ return Language.listId [ "id971"];}}
	public string	Search	{get{ return Language.listId [ "id1042"];}}
	public string	RateTheGame	{get{ return Language.listId [ "id1039"];}}
	public string	Help	{get{ return Language.listId [ "id2414"];}}
	public string	FBConnect	{get{ return Language.listId [ "id1038"];}}
	public string	PromoCodes	{get{ return Language.listId [ "id11664"];}}
	public string	Movement	{get{ return Language.listId [ "id1035"];}}
	public string	Research	{get{ return Language.listId [ "id969"];}}
	public string	Tasks	{get{ return Language.listId [ "id1036"];}}
	public string	Bookmarks	{get{ return Language.listId [ "id974"];}}
	public string	Marches	{get{ return Language.listId [ "id968"];}}
	public string	Craft	{get{ return Language.listId [ "id964"];}}
	public string	ChangePlayerName	{get{ return Language.listId [ "id975"];}}
	public string	AboutGame	{get{ return Language.listId [ "id2413"];}}
	/// <summary>
	/// Hero reads id1041, a key distinct from the Hero properties of the embassy and march detail
	/// classes.
	/// </summary>
	public string	Hero	{get{ return Language.listId [ "id1041"];}}
	public string	Settings	{get{ return Language.listId [ "id967"];}}
	public string	ChangeTownName	{get{ return Language.listId [ "id973"];}}
	public string	PlayerProfile	{get{ return Language.listId [ "id1040"];}}
	public string	News	{get{ return Language.listId [ "id965"];}}
	public string	Account	{get{ return Language.listId [ "id11514"];}}
	public string	FAQ	{get{ return Language.listId [ "id976"];}}
	public string	Blacklist	{get{ return Language.listId [ "id1037"];}}
	public string	Workshop	{get{ return Language.listId [ "id11487"];}}
	public string	Navigation	{get{ return Language.listId [ "id972"];}}
	public string	HowToPlay	{get{ return Language.listId [ "id1034"];}}
	public string	Roulette	{get{ return Language.listId [ "id966"];}}
	
}
