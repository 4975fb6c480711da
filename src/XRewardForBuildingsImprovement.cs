
/// <summary>
/// Supplies stat and bonus labels such as production per hour, storage capacity, speeds, march and
/// reinforcement limits and hero experience. Each property returns the Language.listId entry for
/// its own fixed key at the moment it is read, with no caching and no state in the class.
/// </summary>
public class XRewardForBuildingsImprovement
{
	public XRewardForBuildingsImprovement ()
	{
	}

	public string	StoneProductionHour	{get{ return Language.listId [ "id1010"];}}
	/// <summary>
	/// Capacity has two sets of names with separate keys: ResourceCapacityStone, Wood, Food and
	/// Metall (id997 to id1000) and StoneCapacity, WoodCapacity, FoodCapacity and MetalCapacity
	/// (id1011, id1009, id1007, id1013); editing one set leaves the other unchanged.
	/// </summary>
	public string	ResourceCapacityStone	{get{ return Language.listId [ "id999"];}}
	public string	DefenceCityBonus	{get{ return Language.listId [ "id1001"];}}
	public string	SilverProductionHour	{get{ return Language.listId [ "id1015"];}}
	public string	MarchesNumber	{get{ return Language.listId [ "id994"];}}
	public string	ResourceCapacityWood	{get{ return Language.listId [ "id998"];}}
	public string	MetalProductionHour	{get{ return Language.listId [ "id1012"];}}
	public string	ResearchSpeed	{get{ return Language.listId [ "id992"];}}
	public string	MetalCapacity	{get{ return Language.listId [ "id1013"];}}
	public string	DecreaseOfMarketFee	{get{ return Language.listId [ "id1004"];}}
	/// <summary>
	/// HeroXp (id990) and HeroXpGainBonus (id1017) are separate lookups despite the shared prefix.
	/// </summary>
	public string	HeroXp	{get{ return Language.listId [ "id990"];}}
	public string	IncreasedRadarRange	{get{ return Language.listId [ "id996"];}}
	public string	SilverCapacity	{get{ return Language.listId [ "id1016"];}}
	public string	UnitsTrainingSpeedUp	{get{ return Language.listId [ "id1014"];}}
	public string	Power	{get{ return Language.listId [ "id991"];}}
	public string	CraftSpeed	{get{ return Language.listId [ "id1002"];}}
	public string	StoneCapacity	{get{ return Language.listId [ "id1011"];}}
	/// <summary>
	/// SpeedOfRecovery, CapacityOfLazaret, NumberOfSoldiersInAssault and SpeedOfCaravans read keys
	/// outside the id990 to id1017 block the other properties use.
	/// </summary>
	public string	SpeedOfRecovery	{get{ return Language.listId [ "id2260"];}}
	public string	UnitsInMarch	{get{ return Language.listId [ "id993"];}}
	public string	NumberOfSoldiersInAssault	{get{ return Language.listId [ "id6313"];}}
	public string	HeroXpGainBonus	{get{ return Language.listId [ "id1017"];}}
	public string	ResourceCapacityMetall	{get{ return Language.listId [ "id1000"];}}
	public string	WoodCapacity	{get{ return Language.listId [ "id1009"];}}
	public string	SpeedOfCaravans	{get{ return Language.listId [ "id3295"];}}
	public string	FoodProductionHour	{get{ return Language.listId [ "id1006"];}}
	public string	WoodProductionHour	{get{ return Language.listId [ "id1008"];}}
	public string	ResourceCapacityFood	{get{ return Language.listId [ "id997"];}}
	public string	CapacityOfLazaret	{get{ return Language.listId [ "id2259"];}}
	public string	NumberOfUnitsInTrain	{get{ return Language.listId [ "id1005"];}}
	public string	MaxNumberOfReinforce	{get{ return Language.listId [ "id995"];}}
	public string	MaxSizeOfResourcesHe	{get{ return Language.listId [ "id1003"];}}
	public string	FoodCapacity	{get{ return Language.listId [ "id1007"];}}
	
}
