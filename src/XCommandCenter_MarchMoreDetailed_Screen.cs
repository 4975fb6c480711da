
/// <summary>
/// Supplies the text for a detailed march view: labels for attack, espionage, reinforcement,
/// resource and return marches, wording for when the enemy troop or arrival time is hidden, and
/// toggles for showing or hiding troop bonuses. Every property is a getter that indexes
/// Language.listId with one fixed key on each read; nothing is stored, so the class carries no
/// state and a table replaced at runtime is picked up on the next read. The empty constructor does
/// no lookup, so an instance can be created before the table is filled.
/// </summary>
public class XCommandCenter_MarchMoreDetailed_Screen
{
	public XCommandCenter_MarchMoreDetailed_Screen ()
	{
	}

	/// <summary>
	/// Little, Medium and Many read the consecutive keys id3332, id3333 and id3334; they are
	/// separate properties, so any mapping from a troop size to one of them lives outside this
	/// class.
	/// </summary>
	public string	Little	{get{ return Language.listId [ "id3332"];}}
	/// <summary>
	/// NoDataOnTimeOfArrival (id2774) and TimeOfArrivalIsUnknown (id2771) are distinct keys despite
	/// their similar names.
	/// </summary>
	public string	NoDataOnTimeOfArrival	{get{ return Language.listId [ "id2774"];}}
	public string	TotalNumberOfForces	{get{ return Language.listId [ "id2668"];}}
	/// <summary>
	/// The hide and show toggles come in two pairs with their own keys: HideBonusesOfEnemyTroop
	/// id2764 with ShowBonusesOfEnemyTroop id2766, and HideBonusesOfTroop id2670 with
	/// ShowBonusesOfTroop id2669.
	/// </summary>
	public string	HideBonusesOfEnemyTroop	{get{ return Language.listId [ "id2764"];}}
	public string	Unknown	{get{ return Language.listId [ "id3316"];}}
	public string	ReinforceSendInLocationN	{get{ return Language.listId [ "id8152"];}}
	public string	TroopOfEnemy	{get{ return Language.listId [ "id2773"];}}
	public string	YouAttackCityOfJarlN	{get{ return Language.listId [ "id6266"];}}
	public string	ShowBonusesOfEnemyTroop	{get{ return Language.listId [ "id2766"];}}
	public string	YouSentReinforcementsToJarlN	{get{ return Language.listId [ "id6267"];}}
	public string	JarlNSentYouResources	{get{ return Language.listId [ "id5835"];}}
	/// <summary>
	/// Hero here reads id2666, separate from the Hero properties of the embassy and menu classes.
	/// </summary>
	public string	Hero	{get{ return Language.listId [ "id2666"];}}
	public string	YouAreAttackedByJarlN	{get{ return Language.listId [ "id6268"];}}
	public string	Troop	{get{ return Language.listId [ "id2667"];}}
	public string	AttacksUnknownPlayer	{get{ return Language.listId [ "id2772"];}}
	public string	Resources	{get{ return Language.listId [ "id2759"];}}
	public string	TroopReturnsFromLocationN	{get{ return Language.listId [ "id203"];}}
	public string	OnslaughtOnLocationNIsPerformed	{get{ return Language.listId [ "id7706"];}}
	public string	TradeCaravanReturnsFromCityN	{get{ return Language.listId [ "id208"];}}
	public string	Medium	{get{ return Language.listId [ "id3333"];}}
	public string	Owner	{get{ return Language.listId [ "id2665"];}}
	/// <summary>
	/// The three watchtower prompts read id2777, id2776 and id2775; each is a separate property, so
	/// showing all of them takes three lookups.
	/// </summary>
	public string	ImproveBuildingWatchTowerToGetInformationAboutExactNumberOfTroopOfEnemyThatIsAttackingYou	{get{ return Language.listId [ "id2777"];}}
	public string	HeroBackAfterFightWithInvaders	{get{ return Language.listId [ "id7980"];}}
	public string	ReturnOfTroop	{get{ return Language.listId [ "id2761"];}}
	public string	Many	{get{ return Language.listId [ "id3334"];}}
	public string	YourLocationNAttacksUnknownJarl	{get{ return Language.listId [ "id1813"];}}
	public string	SkillsOfHero	{get{ return Language.listId [ "id2671"];}}
	public string	ResourceProductionInLocationNInProgress	{get{ return Language.listId [ "id202"];}}
	public string	YouSentResourcesToJarlNInCityN	{get{ return Language.listId [ "id207"];}}
	public string	TimeOfArrivalIsUnknown	{get{ return Language.listId [ "id2771"];}}
	public string	SendingResources	{get{ return Language.listId [ "id2760"];}}
	public string	ToGetMoreInformationAboutEnemyGoToWatchtowerAndUpgradeIt	{get{ return Language.listId [ "id6115"];}}
	public string	YouAttackLocationN	{get{ return Language.listId [ "id204"];}}
	public string	ToYouIsMovingReinforcement	{get{ return Language.listId [ "id2768"];}}
	public string	HideBonusesOfTroop	{get{ return Language.listId [ "id2670"];}}
	public string	Buildings	{get{ return Language.listId [ "id2672"];}}
	public string	ReturnOfHero	{get{ return Language.listId [ "id7981"];}}
	public string	ShowBonusesOfTroop	{get{ return Language.listId [ "id2669"];}}
	public string	IsAttacking	{get{ return Language.listId [ "id2763"];}}
	public string	Espionage	{get{ return Language.listId [ "id2757"];}}
	public string	JarlNSentYouReinforcement	{get{ return Language.listId [ "id6269"];}}
	public string	Attack	{get{ return Language.listId [ "id2663"];}}
	public string	ImproveBuildingWatchTowerToGetInformationAboutPresenceOfHeroInTroopOfEnemyThatIsAttackingYou	{get{ return Language.listId [ "id2776"];}}
	public string	JarlNSentReinforcementToLocationN	{get{ return Language.listId [ "id209"];}}
	public string	Sent	{get{ return Language.listId [ "id2767"];}}
	public string	ImproveBuildingWatchTowerToGetInformationAboutEnemyTroopThatIsAttackingYou	{get{ return Language.listId [ "id2775"];}}
	public string	Target	{get{ return Language.listId [ "id2664"];}}
	public string	YouBeenAttackedBy	{get{ return Language.listId [ "id2770"];}}
	public string	YouSentEspionageIntoCityJarlN	{get{ return Language.listId [ "id205"];}}
	public string	SendingReinforcement	{get{ return Language.listId [ "id2758"];}}
	public string	TroopReturnsFromCityJarlN	{get{ return Language.listId [ "id206"];}}
	public string	YourLocationNAttacksJarlN	{get{ return Language.listId [ "id199"];}}
	public string	YouBeenSentResources	{get{ return Language.listId [ "id2769"];}}
	public string	Researches	{get{ return Language.listId [ "id2673"];}}
	public string	YouBeenAttacked	{get{ return Language.listId [ "id2762"];}}
	
}
