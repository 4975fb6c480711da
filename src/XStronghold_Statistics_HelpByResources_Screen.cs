
/// <summary>
/// Supplies text for a resource-help statistics screen: the five resource names, totals sent to and
/// received from other players or allies, and ratio labels. Every property indexes Language.listId
/// with a fixed key each time it is read.
/// </summary>
public class XStronghold_Statistics_HelpByResources_Screen
{
	public XStronghold_Statistics_HelpByResources_Screen ()
	{
	}

	public string	Stone	{get{ return Language.listId [ "id2569"];}}
	public string	SentResourcesToAllies	{get{ return Language.listId [ "id2837"];}}
	public string	Metal	{get{ return Language.listId [ "id2571"];}}
	public string	RatioOfSentReceivedResources	{get{ return Language.listId [ "id2839"];}}
	public string	ReceivedResourcesFromAllies	{get{ return Language.listId [ "id2838"];}}
	public string	ProvidedHelpToClan	{get{ return Language.listId [ "id2835"];}}
	public string	RequestedHelpOfClan	{get{ return Language.listId [ "id2834"];}}
	public string	ReceivedFromOtherPlayers	{get{ return Language.listId [ "id2566"];}}
	/// <summary>
	/// SentResourseAsHelp (id2882) is separate from SentResourcesToAllies (id2837) and
	/// SentToOtherPlayers (id2565), so the three sent labels can carry different text.
	/// </summary>
	public string	SentResourseAsHelp	{get{ return Language.listId [ "id2882"];}}
	public string	Silver	{get{ return Language.listId [ "id2570"];}}
	public string	ReceivedResourseAsHelp	{get{ return Language.listId [ "id2883"];}}
	public string	Food	{get{ return Language.listId [ "id2567"];}}
	public string	RatioOfRequestedProvidedHelp	{get{ return Language.listId [ "id2836"];}}
	public string	Wood	{get{ return Language.listId [ "id2568"];}}
	public string	SentToOtherPlayers	{get{ return Language.listId [ "id2565"];}}
	
}
