/*
 * Exposes the localized texts for the kingdoms war feature as expression-bodied read-only
 * properties. Each one is a single Language.listId lookup by a fixed key with a string cast,
 * evaluated on every access. No state is kept, so the properties may be read in any order or not
 * at all. Pairs such as a caption and its _Text variant use separate keys, so each member of a
 * pair is looked up on its own.
 */
using SimpleJson;

/// <summary>
/// The class has no fields or constructor, so creating it touches nothing. A failing lookup
/// surfaces only when the property that uses it is read.
/// </summary>
public class XKingdomsWar
{
	/// <summary>
	/// YouCannotCreateClanInAnotherKingdom and YouCannotCreateClanInAnotherKingdom_Text read
	/// different keys (id11653 and id11654), so changing one key leaves the other's text as it was.
	/// </summary>
	public string YouCannotCreateClanInAnotherKingdom => (string)Language.listId["id11653"];

	/// <summary>
	/// SystemMessageChat (id11618) and SystemMessageChat_Text (id11619) are likewise two
	/// independent lookups.
	/// </summary>
	public string SystemMessageChat => (string)Language.listId["id11618"];

	public string YouCannotCapturePlaceOfPowerInEnemyKingdom_Text => (string)Language.listId["id11663"];

	public string JarlInAnotherKingdomYouCannotSendReinforcements => (string)Language.listId["id11605"];

	public string VictoryInCompetitionMessages_Text => (string)Language.listId["id11623"];

	/// <summary>
	/// ArrivedFromKingdomPlayerScreen reads id11631, not the id11568 used by ArrivedFrom, so the
	/// two can hold different texts.
	/// </summary>
	public string ArrivedFromKingdomPlayerScreen => (string)Language.listId["id11631"];

	public string YouCannotPerformActionWhileBeingInYourHomeKingdom => (string)Language.listId["id11642"];

	public string OtherOppositions => (string)Language.listId["id11561"];

	public string ItemMovingBeginner_Text => (string)Language.listId["id11604"];

	public string ScreenBonusKingdomsCompetition_Text => (string)Language.listId["id11627"];

	public string WithHelpOfItemNYouAtAnyMomentKindomsWarYouCanTransferTown => (string)Language.listId["id11573"];

	public string YourTownsEchoCaption => (string)Language.listId["id11579"];

	public string YourKingdomNotTakePartInCompetitionBecouseYoursKingdomYoung => (string)Language.listId["id11677"];

	public string RelocateToChangeKingdom => (string)Language.listId["id11574"];

	public string RelocateWithHelpOfItemAvailableForClanMembers => (string)Language.listId["id11581"];

	public string YouCantLongerSendMessagesChat => (string)Language.listId["id11564"];

	public string YouCannotJoinOnslaughtInAnotherKingdom => (string)Language.listId["id11615"];

	public string JarlsWithoutPoints => (string)Language.listId["id11566"];

	public string OpponentKingdom => (string)Language.listId["id11560"];

	public string YourKingdom => (string)Language.listId["id11559"];

	public string MessagesInChatCanViewOnlyJarlsInEnemyKingdom => (string)Language.listId["id11660"];

	public string YouCannotTakePartOnslaughtThatIsTakingPlaceInAnotherKingdom => (string)Language.listId["id11614"];

	public string YouCannotAttackJarlsInEnemyKingdomIfHeNoClan => (string)Language.listId["id11676"];

	public string YouCannotQuitClanWhileAnotherKingdom => (string)Language.listId["id11565"];

	public string AreYouSureWantRelocateYourTownAnEnemyKingdom => (string)Language.listId["id11629"];

	/// <summary>
	/// Property order here has no meaning. The keys are not sorted, and each =&gt; body runs anew
	/// on every read.
	/// </summary>
	public string YouCannotRelocateYourTownHereBattleEndsOneMinute => (string)Language.listId["id12024"];

	public string ItemAllowsReturnYourTownInYourKingdom => (string)Language.listId["id11570"];

	public string ArrivedFrom => (string)Language.listId["id11568"];

	public string RelocateCannotWithHelpOfItemAvailableForClanMembers => (string)Language.listId["id11582"];

	public string YouWantToGoCoordinatesYourTownsEcho => (string)Language.listId["id11584"];

	public string LocationNotOccupiedSelectOneOptions => (string)Language.listId["id11571"];

	public string SystemMessageChat_Text => (string)Language.listId["id11619"];

	public string CompetitionEndedAt => (string)Language.listId["id11563"];

	public string ScreenRelocatedToYourHomeKingdom_Text => (string)Language.listId["id11576"];

	public string CompetitionStatistics => (string)Language.listId["id11569"];

	public string RankingBtn => (string)Language.listId["id11624"];

	public string KingdomsBattleEndYouCannotRelocateYourTownHere => (string)Language.listId["id11640"];

	public string ConditionsOfReturnFromAnotherKingdom => (string)Language.listId["id11583"];

	public string YouCannotUseItemWhileAnotherKingdom => (string)Language.listId["id11554"];

	/// <summary>
	/// LocationOccupiedCaption uses id11577 and its _Text companion uses id11578. The keys are
	/// adjacent, but nothing in this class ties the two together.
	/// </summary>
	public string LocationOccupiedCaption => (string)Language.listId["id11577"];

	public string YouGetItemsForTakingPartInTheCompetition => (string)Language.listId["id11673"];

	public string ScreenRelocatedToAnotherKingdom_Text => (string)Language.listId["id11575"];

	public string AreYouSureWantReturnYourTownBackYourHomeKingdom => (string)Language.listId["id11630"];

	/// <summary>
	/// KingdomsCompetitionEndsIn (id11555) and CompetitionEndsIn (id11557) are separate keys, so
	/// the two captions can differ.
	/// </summary>
	public string KingdomsCompetitionEndsIn => (string)Language.listId["id11555"];

	public string KingdomsBattle_Plashka => (string)Language.listId["id11662"];

	public string LocationOccupiedCaption_Text => (string)Language.listId["id11578"];

	public string YourOpponentInCompetition => (string)Language.listId["id11562"];

	public string ItemUsedRelocateYourTownToAnEnemyKingdom_Text => (string)Language.listId["id11585"];

	public string YouCannotCreateClanInAnotherKingdom_Text => (string)Language.listId["id11654"];

	public string NewLocationsGoldOfTheGods_BonusScreen => (string)Language.listId["id11661"];

	public string YouCannotHelpThisJarlBecauseInAnotherKingdom => (string)Language.listId["id11656"];

	public string RelocateForDurationOfCompetition => (string)Language.listId["id11572"];

	public string TheLocationYourTownBeforeItWasRelocatedAnotherKingdom => (string)Language.listId["id11620"];

	public string CompetitionEndsIn => (string)Language.listId["id11557"];
}
