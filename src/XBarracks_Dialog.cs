
/// <summary>
/// Supplies the barracks dialog's display text: each read-only property returns the entry stored
/// under one fixed key in Language.listId. Nothing is cached and the constructor does nothing, so
/// every read looks the key up afresh and reflects whatever that table holds at the moment of the
/// call.
/// </summary>
public class XBarracks_Dialog
{
	public XBarracks_Dialog ()
	{
	}

	public string	ReachedLimitOnNumberOfTrainedTroops	{get{ return Language.listId [ "id6075"];}}
	public string	Training	{get{ return Language.listId [ "id1049"];}}
	public string	NoForcesToTrain	{get{ return Language.listId [ "id896"];}}
	public string	Tab_Forces	{get{ return Language.listId [ "id893"];}}
	public string	YouCantDemolishBarracksIfItIsLastOneInCityOrIfWarriorTrainingProcessIsRunning	{get{ return Language.listId [ "id2683"];}}
	public string	NotEnoughFood	{get{ return Language.listId [ "id2012"];}}
	public string	Tab_Training	{get{ return Language.listId [ "id894"];}}
	public string	GeneralValueRenewal	{get{ return Language.listId [ "id898"];}}
	public string	Discount	{get{ return Language.listId [ "id897"];}}
	public string	Tab_Info	{get{ return Language.listId [ "id892"];}}
	public string	Tab_Lazaret	{get{ return Language.listId [ "id895"];}}
	public string	There_Is	{get{ return Language.listId [ "id899"];}}
	public string	Cost	{get{ return Language.listId [ "id1085"];}}
	
}
