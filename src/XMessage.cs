/*
 * Supplies localized text as read-only members, each resolved by looking up a fixed key in the
 * shared Language.listId table, so callers ask for a message by property name rather than by key.
 * The plain string properties look up their key on every read and cast the entry to string, so
 * they reflect whatever the table holds at that moment. The three JSONArray properties instead
 * gather a fixed, ordered run of keys into an array the first time they are read on an instance,
 * then return that same array on every later read. Nothing here formats, validates or combines
 * text; that is left to callers.
 */
using UnityEngine;
using SimpleJson;

public class XMessage
{
	/// <summary>
	/// Cache for PushNotifications; null means the list has not been built on this instance yet.
	/// Only the PushNotifications getter assigns it and nothing in the class resets it, so after
	/// the first read it keeps the values the table held at that time.
	/// </summary>
	private JSONArray _PushNotifications = null;

	/// <summary>
	/// Cache for Notifications with the same lifecycle: filled once by its getter, then reused for
	/// every later read on this instance, even if Language.listId is changed afterwards.
	/// </summary>
	private JSONArray _Notifications = null;

	/// <summary>
	/// Cache for Warnings; like the other two caches it belongs to the instance, so a second
	/// XMessage object builds its own array from the table as it stands when that object is first
	/// asked.
	/// </summary>
	private JSONArray _Warnings = null;

	/// <summary>
	/// Each string property reads Language.listId with one literal key and applies an explicit
	/// string cast. A null entry comes back as null, and a value of any other type would fail the
	/// cast with InvalidCastException at read time. What happens for a key the table lacks depends
	/// on Language.listId, not on this class.
	/// </summary>
	public string AccountNotFound
	{
		get
		{
			return (string)Language.listId["id11508"];
		}
	}

	/// <summary>
	/// No length check happens here despite the name; the getter only supplies the text stored
	/// under id8163, and any limit has to be enforced by the caller before the text is shown.
	/// </summary>
	public string CommentsLengthNoMoreLimits
	{
		get
		{
			return (string)Language.listId["id8163"];
		}
	}

	public string NotEnoughLoyaltyPointsForPurchase
	{
		get
		{
			return (string)Language.listId["id6016"];
		}
	}

	/// <summary>
	/// YouSureYouWantToDeleteContact (id2195), YouSureYouWantToDeleteSelectedContacts (id2256) and
	/// YouSureYouWantToDeblockSelectedContacts (id2419) are three separate entries, so a caller
	/// must choose the singular or plural form itself.
	/// </summary>
	public string YouSureYouWantToDeleteContact
	{
		get
		{
			return (string)Language.listId["id2195"];
		}
	}

	/// <summary>
	/// CityRelocateText (id8294) starts a run with CityRelocateConditionNoMarches (id8295),
	/// NoGarrisons (id8296) and NoReinforcesOtherJarls (id8297), while
	/// CityRelocateConditionNoOnslaughts reads id11436, outside that run, so a key cannot be
	/// inferred from its neighbours.
	/// </summary>
	public string CityRelocateText
	{
		get
		{
			return (string)Language.listId["id8294"];
		}
	}

	public string YouSureYouWantToExpelPlayerNFromClan
	{
		get
		{
			return (string)Language.listId["id1958"];
		}
	}

	public string SendingOnslaughtWillBePossibleIfAllConditionsArePerformed
	{
		get
		{
			return (string)Language.listId["id6219"];
		}
	}

	/// <summary>
	/// Reads id2792; the related entries TimeOfOperationOfPeaceTreaty (id2803) and
	/// AttackImpossibleCityIsUnderPeaceTreaty (id1704) are looked up independently, and none of
	/// these getters checks any treaty state.
	/// </summary>
	public string IfYouWillSpyOrAttackEffectOfPeaceTreatyWillEndYouSureYouWantToContinue
	{
		get
		{
			return (string)Language.listId["id2792"];
		}
	}

	public string YouAlreadyCreatedOnslaught
	{
		get
		{
			return (string)Language.listId["id6300"];
		}
	}

	public string FieldClanDescriptionIsntFilled
	{
		get
		{
			return (string)Language.listId["id2809"];
		}
	}

	public string YouHaventNoOneEquipmentInThisCategory
	{
		get
		{
			return (string)Language.listId["id8203"];
		}
	}

	public string NotEnoughEnergyForAttackInvaders
	{
		get
		{
			return (string)Language.listId["id8081"];
		}
	}

	public string YouSureYouWantToDeleteSelectedContacts
	{
		get
		{
			return (string)Language.listId["id2256"];
		}
	}

	public string YouHaventMadeAnyChangesToHeroIcon
	{
		get
		{
			return (string)Language.listId["id3339"];
		}
	}

	/// <summary>
	/// The long forge name reads id6087, while AtThisMomentSomeItemIsAlreadyCreatingInForge reads
	/// id2009 and IfYouWantToStartCreatingNewItemYouCanSpeedUpCurrentProcess reads id2010; the
	/// shorter pair are separate entries, not parts of this one.
	/// </summary>
	public string AtThisMomentSomeItemIsAlreadyCreatingInForgeIfYouWantToCraftAnotherItemYouCanSpeedUpCurrentProcess
	{
		get
		{
			return (string)Language.listId["id6087"];
		}
	}

	public string YouSureYouWantToQuitClan
	{
		get
		{
			return (string)Language.listId["id2115"];
		}
	}

	public string HeroHaveMaxEnergy
	{
		get
		{
			return (string)Language.listId["id8105"];
		}
	}

	public string SuchClanTagIsAlreadyInUse
	{
		get
		{
			return (string)Language.listId["id2813"];
		}
	}

	/// <summary>
	/// Reads id1737, a different key from CityRelocateText, so the two are separate entries and
	/// editing one in the table leaves the other untouched.
	/// </summary>
	public string YourCityWillBeRelocatedToNewPlaceOnGlobalMapYouSureYouWantToProceedWithRelocating
	{
		get
		{
			return (string)Language.listId["id1737"];
		}
	}

	/// <summary>
	/// YouveAlreadyActivatedSkin, YouveAlreadyActivatedSkin1 and YouveAlreadyActivatedSkin2 read
	/// id11367, id11485 and id11486; the numeric suffixes are not indices into one entry, so each
	/// variant is picked by the caller explicitly.
	/// </summary>
	public string YouveAlreadyActivatedSkin
	{
		get
		{
			return (string)Language.listId["id11367"];
		}
	}

	/// <summary>
	/// YouSureYouWantToGoToCoordinates reads id2815, while YouSureYouWantToGoToTheseCoordinates
	/// reads id1800; the near-identical names point to different table entries.
	/// </summary>
	public string YouSureYouWantToGoToCoordinates
	{
		get
		{
			return (string)Language.listId["id2815"];
		}
	}

	/// <summary>
	/// YouHaventMadeAnyChanges (id5330) is the general entry; the hero icon, clan emblem, tag or
	/// clan name, player name, hero name and city name variants each read their own key, so editing
	/// this entry does not affect them.
	/// </summary>
	public string YouHaventMadeAnyChanges
	{
		get
		{
			return (string)Language.listId["id5330"];
		}
	}

	/// <summary>
	/// Demolition reads id2874, while the construction and improvement cancel prompts read id2872
	/// and id2873; the three consecutive keys are still independent lookups.
	/// </summary>
	public string YouSureYouWantToCancelDemolitionOfBuilding
	{
		get
		{
			return (string)Language.listId["id2874"];
		}
	}

	public string MessageToClanParticipantsBeenSent
	{
		get
		{
			return (string)Language.listId["id3156"];
		}
	}

	public string YouAreNotPermittedAccessGame
	{
		get
		{
			return (string)Language.listId["id11977"];
		}
	}

	public string InYourCityHaveToBeBuiltWarBlock
	{
		get
		{
			return (string)Language.listId["id6220"];
		}
	}

	public string YouSureYouWantToRejectPlayerApplicationToJoinClan
	{
		get
		{
			return (string)Language.listId["id2148"];
		}
	}

	public string YouHaventMadeAnyChangesToEmblemOfYourClan
	{
		get
		{
			return (string)Language.listId["id2866"];
		}
	}

	public string FailedConnectionToFacebook
	{
		get
		{
			return (string)Language.listId["id1818"];
		}
	}

	/// <summary>
	/// YouCan reads id1823 and HireSecondConstructor reads id1824; each getter returns its single
	/// entry whole, and nothing in this class concatenates entries.
	/// </summary>
	public string YouCan
	{
		get
		{
			return (string)Language.listId["id1823"];
		}
	}

	/// <summary>
	/// Part of a run of nearly consecutive keys: BuyEnergyItemCantHaveEffect id8106,
	/// BuyEnergyItemWhatever id8107, NotEnoughGoldForRessurection id8108, BuyBookOfExpNoEffect
	/// id8111, GotoToBuyBookOfExp id8112 and YouCannotChooseUnitForRessurection id8113. Renaming a
	/// property changes only what callers type; the key string alone selects the text.
	/// </summary>
	public string BuyEnergyItemCantHaveEffect
	{
		get
		{
			return (string)Language.listId["id8106"];
		}
	}

	public string YouEnteredInvalidSymbol
	{
		get
		{
			return (string)Language.listId["id7702"];
		}
	}

	public string CityRelocateConditionNoGarrisons
	{
		get
		{
			return (string)Language.listId["id8296"];
		}
	}

	public string BuyEnergyItemWhatever
	{
		get
		{
			return (string)Language.listId["id8107"];
		}
	}

	public string AreYouSureCancelTheOnslaught
	{
		get
		{
			return (string)Language.listId["id6295"];
		}
	}

	public string YouSureYouWantToQuitGame
	{
		get
		{
			return (string)Language.listId["id6265"];
		}
	}

	public string NotNow
	{
		get
		{
			return (string)Language.listId["id6341"];
		}
	}

	/// <summary>
	/// Reads id6246; its siblings
	/// NumberOfForcesInOnslaughtChangedAndNowYouCanSendNoMoreThanNWarriors (id6245) and
	/// DueToChangesInListOfOnslaughtParticipants... (id6244) are separate entries.
	/// </summary>
	public string NumberOfForcesInOnslaughtReachedItsMaxValueAndNowYouCantSendAnyMoreWarriors
	{
		get
		{
			return (string)Language.listId["id6246"];
		}
	}

	public string AtThisMomentSomeItemIsAlreadyCreatingInForge
	{
		get
		{
			return (string)Language.listId["id2009"];
		}
	}

	public string CombineGemsAbortProcess
	{
		get
		{
			return (string)Language.listId["id8188"];
		}
	}

	public string YourTitleWasDowngraded
	{
		get
		{
			return (string)Language.listId["id12604"];
		}
	}

	public string YouSureYouWantToLeaveOnslaught
	{
		get
		{
			return (string)Language.listId["id6316"];
		}
	}

	public string YouSureYouWantToResetHeroSkills
	{
		get
		{
			return (string)Language.listId["id5341"];
		}
	}

	public string YouSureYouWantToCancelSendingReinforcementsAndReturnTroopInCity
	{
		get
		{
			return (string)Language.listId["id2841"];
		}
	}

	/// <summary>
	/// The 1000 in the name is not a value this class uses or checks; it is only part of the
	/// identifier, and the returned text is whatever id2871 holds.
	/// </summary>
	public string RegistrationWithFacebookConnectWillBringYouExtra1000GoldAndAllowsToUseYourNameAndIconFromSocialNetwork
	{
		get
		{
			return (string)Language.listId["id2871"];
		}
	}

	public string ImpossibleToPerformActionMissingRequiredItem
	{
		get
		{
			return (string)Language.listId["id6088"];
		}
	}

	public string ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold
	{
		get
		{
			return (string)Language.listId["id2585"];
		}
	}

	/// <summary>
	/// The N in the name is not filled in here: the entry for id6245 is returned exactly as stored,
	/// so if the text needs a count, the caller has to supply it, for example by formatting the
	/// returned string.
	/// </summary>
	public string NumberOfForcesInOnslaughtChangedAndNowYouCanSendNoMoreThanNWarriors
	{
		get
		{
			return (string)Language.listId["id6245"];
		}
	}

	public string YouveAlreadyActivatedSkin1
	{
		get
		{
			return (string)Language.listId["id11485"];
		}
	}

	
	/// <summary>
	/// ConstructingN (id3400) sits in a consecutive run with UpgradingNToLevelN (id3399),
	/// ProcessCompleted (id3401), the running-processes prompt (id3402) and RemovingBuilding
	/// (id3403); no placeholder in any of them is substituted by these getters.
	/// </summary>
	public string ConstructingN
	{
		get
		{
			return (string)Language.listId["id3400"];
		}
	}

	public string NecessaryPointAmountPurchasedItem
	{
		get
		{
			return (string)Language.listId["id6017"];
		}
	}

	public string ToConductEspionageYouHaveToChooseAtLeastOneSpy
	{
		get
		{
			return (string)Language.listId["id3337"];
		}
	}

	public string YouHaventItemsSuitableForSlotNWouldYouLikeToGoToItemCreationInForge
	{
		get
		{
			return (string)Language.listId["id228"];
		}
	}

	public string Unknown
	{
		get
		{
			return (string)Language.listId["id6271"];
		}
	}

	public string YouHaveToCreateClanEmblem
	{
		get
		{
			return (string)Language.listId["id2811"];
		}
	}

	public string YouSureYouWantToDismissTroopOfWarriors
	{
		get
		{
			return (string)Language.listId["id1822"];
		}
	}

	/// <summary>
	/// Reads id2437. Profile deletion has four separate entries: DeleteProfileOfPlayer id2435,
	/// YouSureYouWantToDeleteYourProfile id2436, this one, and the long
	/// DeletingPlayerProfileMeansCompleteRemoval... property at id231.
	/// </summary>
	public string DeletingPlayerProfileWillResetAllYourAchievementsAndYouWillHaveToStartYourVikingJourneyFromVeryBeginning
	{
		get
		{
			return (string)Language.listId["id2437"];
		}
	}

	public string YouSureYouWantToActivateNewBoost
	{
		get
		{
			return (string)Language.listId["id2765"];
		}
	}

	public string EnterNewNameOfCity
	{
		get
		{
			return (string)Language.listId["id3152"];
		}
	}

	public string ToPerformThisActionYouHaveToConstructBuildingN
	{
		get
		{
			return (string)Language.listId["id1736"];
		}
	}

	/// <summary>
	/// ToApplyThisItemHasRightOnlyClanLeader reads id5342 and
	/// ToApplyThisItemYouHaveToBeInClanAndBeItsLeader reads id5343; neither getter checks clan
	/// membership or rank.
	/// </summary>
	public string ToApplyThisItemHasRightOnlyClanLeader
	{
		get
		{
			return (string)Language.listId["id5342"];
		}
	}

	public string YouHaventMadeAnyChangesToTagOrClanName
	{
		get
		{
			return (string)Language.listId["id2865"];
		}
	}

	public string ProposalBankHasBeenUpdatedNecessaryToReturnToMenuOfBank
	{
		get
		{
			return (string)Language.listId["id6020"];
		}
	}

	public string NotEnoughResourcesForHealingChosenWarriorsGoToItemStoreToBuyResources
	{
		get
		{
			return (string)Language.listId["id2494"];
		}
	}

	public string TroopLedByHeroGetsAdditionalBonusesToCharacteristicsYouWantToSendHeroOnThisMarch
	{
		get
		{
			return (string)Language.listId["id3220"];
		}
	}

	/// <summary>
	/// The 10 and the N in the name are not used by the code; the getter returns id5340 as stored
	/// and does not track bookmarks.
	/// </summary>
	public string NumberOfAvailableBookmarksIncreasedBy10NowYouCanSaveUpToNBookmarks
	{
		get
		{
			return (string)Language.listId["id5340"];
		}
	}

	public string ToSendMarchesYouHaveToBuildCommandCenter
	{
		get
		{
			return (string)Language.listId["id5328"];
		}
	}

	public string ImpossiblePutThingOnWhileHeroOnMarch
	{
		get
		{
			return (string)Language.listId["id5682"];
		}
	}

	public string AtThisMomentIsRunningProcessOfDismantlingBuildingWantToSpeedUpIt
	{
		get
		{
			return (string)Language.listId["id2842"];
		}
	}

	public string YouHaveToEnterNewNameOfPlayer
	{
		get
		{
			return (string)Language.listId["id2870"];
		}
	}

	public string YouAlreadyUnlockedMaximumSlots
	{
		get
		{
			return (string)Language.listId["id12607"];
		}
	}

	/// <summary>
	/// The destroy prompt reads id1712, while the dismantle prompt below reads id4996; despite
	/// similar names, they are different entries.
	/// </summary>
	public string YouSureYouWantToDestroyFinishedItemYouWillBeReturnedOnlyPartOfMaterialsUsedForCreatingItem
	{
		get
		{
			return (string)Language.listId["id1712"];
		}
	}

	public string PlayerNotInClanButUseClanItem
	{
		get
		{
			return (string)Language.listId["id7744"];
		}
	}

	public string YouSureYouWantToDeleteYourProfile
	{
		get
		{
			return (string)Language.listId["id2436"];
		}
	}

	public string ImpossibleRemoveItemOnWhileHeroOnMarch
	{
		get
		{
			return (string)Language.listId["id5683"];
		}
	}

	public string YouCantBeInSeveralClansAtTheSameTimeToJoinThisClanYouHaveToLeave
	{
		get
		{
			return (string)Language.listId["id2217"];
		}
	}

	public string SuchClanNameIsAlreadyInUse
	{
		get
		{
			return (string)Language.listId["id2812"];
		}
	}

	/// <summary>
	/// NotEnoughVipPoints reads id2014 and this longer form reads id2015; choosing between them is
	/// up to the caller.
	/// </summary>
	public string NotEnoughVipPointsForImprovementSkipToPurchaseVipPoints
	{
		get
		{
			return (string)Language.listId["id2015"];
		}
	}

	public string NoSlotsInYourTownToConstructClearSpaceForQuest
	{
		get
		{
			return (string)Language.listId["id11334"];
		}
	}

	public string AtThisMomentForcesAlreadyAreTrainedDoYouWantToSpeedUpProcess
	{
		get
		{
			return (string)Language.listId["id2046"];
		}
	}

	public string SelectedNumberOfForcesMoreThanStorageCanAccommodate
	{
		get
		{
			return (string)Language.listId["id1181"];
		}
	}

	public string EnergyLevelIncreasedUnitsMeansArticlesTheEnergyHero
	{
		get
		{
			return (string)Language.listId["id12125"];
		}
	}

	/// <summary>
	/// The 15 in the name is not compared against anything here; the getter returns id6222 and
	/// performs no palace or clan check.
	/// </summary>
	public string YourTargetHasToBeInClanOrHasToHavePalaceOf15LevelOrAbove
	{
		get
		{
			return (string)Language.listId["id6222"];
		}
	}

	public string NotEnoughVipPoints
	{
		get
		{
			return (string)Language.listId["id2014"];
		}
	}

	public string JarlChooseNumberOfStarsToRateGame
	{
		get
		{
			return (string)Language.listId["id6340"];
		}
	}

	public string ThisSlotOnlyAvailableForTypeEquipment
	{
		get
		{
			return (string)Language.listId["id8262"];
		}
	}

	public string YouHaveToEnterFieldClanNameAndTag
	{
		get
		{
			return (string)Language.listId["id3310"];
		}
	}

	public string YouSureYouWantToAppointPlayerAsNewClanLeader
	{
		get
		{
			return (string)Language.listId["id2162"];
		}
	}

	/// <summary>
	/// City (id2165), Power (id2164) and Name (id2163) are short entries with consecutive keys;
	/// their declaration order differs from key order, which has no effect because each getter
	/// names its key directly.
	/// </summary>
	public string City
	{
		get
		{
			return (string)Language.listId["id2165"];
		}
	}

	public string YouSureYouWantToOfferPlayerToJoinYourClan
	{
		get
		{
			return (string)Language.listId["id2791"];
		}
	}

	public string YouSureYouWantToDismantleItemYouWillBeRefundedPartiallyOfMaterialsTakenForItemCreation
	{
		get
		{
			return (string)Language.listId["id4996"];
		}
	}

	public string ProcessCompleted
	{
		get
		{
			return (string)Language.listId["id3401"];
		}
	}

	public string TownNotHaveRequiredBuilding
	{
		get
		{
			return (string)Language.listId["id12603"];
		}
	}

	public string YouSureYouWantToGoToTheseCoordinates
	{
		get
		{
			return (string)Language.listId["id1800"];
		}
	}

	public string YouCanSendNoMoreThanWarriors
	{
		get
		{
			return (string)Language.listId["id2319"];
		}
	}

	public string InvaderInAnotherKingdomActionImpossible
	{
		get
		{
			return (string)Language.listId["id11651"];
		}
	}

	public string ToPerformThisActionYouHaveToBuildForge
	{
		get
		{
			return (string)Language.listId["id5513"];
		}
	}

	public string IfYouWantToStartCreatingNewItemYouCanSpeedUpCurrentProcess
	{
		get
		{
			return (string)Language.listId["id2010"];
		}
	}

	public string YouSureYouWantToCancelConstructionOfBuilding
	{
		get
		{
			return (string)Language.listId["id2872"];
		}
	}

	public string SpeedUpProcessOfTraining
	{
		get
		{
			return (string)Language.listId["id4995"];
		}
	}

	public string NumberOfAvailableSlotsInInventorySuccessfullyExtendedForAnotherNowYouCanUseSlots
	{
		get
		{
			return (string)Language.listId["id6448"];
		}
	}

	public string YourForcesOnTheirWay
	{
		get
		{
			return (string)Language.listId["id942"];
		}
	}

	public string CaptionAlertSoonInGame
	{
		get
		{
			return (string)Language.listId["id7741"];
		}
	}

	public string ThereWasErrorOfConnectingToServerUnfortunatelyGameCantFunctionWithoutActiveConnection
	{
		get
		{
			return (string)Language.listId["id3305"];
		}
	}

	public string JarlScoutsReportThatSoonHereWillAppearSomethingInterestingYouShouldHeedThem
	{
		get
		{
			return (string)Language.listId["id6270"];
		}
	}

	/// <summary>
	/// No length rule is applied here; YouHaveToEnterFrom3To20Symbols (id2919) and
	/// YouHaveToEnterAtLeast3Symbols (id2856) only provide text, and the bounds in their names must
	/// be checked by whatever code shows them.
	/// </summary>
	public string YouHaveToEnterFrom3To20Symbols
	{
		get
		{
			return (string)Language.listId["id2919"];
		}
	}

	public string Connected_Win_Name_RateGame
	{
		get
		{
			return (string)Language.listId["id6339"];
		}
	}

	public string AtThisMomentAlreadyRunningProcessOfTrainingWarriors
	{
		get
		{
			return (string)Language.listId["id4994"];
		}
	}

	public string YouSureYouWantToRefuseFromReinforcementsOfJarlNAndSendHisForcesBack
	{
		get
		{
			return (string)Language.listId["id1796"];
		}
	}

	public string YouHaveToJoinClan
	{
		get
		{
			return (string)Language.listId["id6221"];
		}
	}

	public string YouHaveRestrictedAccessFacebook
	{
		get
		{
			return (string)Language.listId["id11361"];
		}
	}

	public string YouSureYouWantToExcludeThisJarlFromOnslaughtParticipantsList
	{
		get
		{
			return (string)Language.listId["id6317"];
		}
	}

	public string Power
	{
		get
		{
			return (string)Language.listId["id2164"];
		}
	}

	public string CityRelocateConditionNoMarches
	{
		get
		{
			return (string)Language.listId["id8295"];
		}
	}

	public string YouSureYouWantToCancelCreationOfItem
	{
		get
		{
			return (string)Language.listId["id1805"];
		}
	}

	/// <summary>
	/// Three clan-field entries are distinct: YouHaveToEnterFieldClanName id232,
	/// FieldClanNameIsntFilled id2810 and YouHaveToEnterFieldClanNameAndTag id3310;
	/// FieldTagIsntFilled reads id2801.
	/// </summary>
	public string YouHaveToEnterFieldClanName
	{
		get
		{
			return (string)Language.listId["id232"];
		}
	}

	public string YouHaventMadeAnyChangesToNameOfPlayer
	{
		get
		{
			return (string)Language.listId["id2869"];
		}
	}

	public string Attention
	{
		get
		{
			return (string)Language.listId["id2045"];
		}
	}

	public string YouHaveToIncludeInTroopAtLeastOneWarrior
	{
		get
		{
			return (string)Language.listId["id3338"];
		}
	}

	public string ImpossibleActionPlaceOfPowerBeenCapturedByAnotherClan
	{
		get
		{
			return (string)Language.listId["id7453"];
		}
	}

	public string OnlyJarlsConsistingClansCanAttackPlacesOfPower
	{
		get
		{
			return (string)Language.listId["id6452"];
		}
	}

	
	public string YouHaventMadeAnyChangesToHeroName
	{
		get
		{
			return (string)Language.listId["id3336"];
		}
	}

	public string YouAreAlreadyInThisClan
	{
		get
		{
			return (string)Language.listId["id1738"];
		}
	}

	public string GoToSpeedUp
	{
		get
		{
			return (string)Language.listId["id3462"];
		}
	}

	public string InvaderHasAlreadyBeenKilled
	{
		get
		{
			return (string)Language.listId["id11553"];
		}
	}

	/// <summary>
	/// ErrorConnection (id3304), the longer connection-error text (id3305),
	/// TryToRestartItInAFewMinutesOrContactSupport (id3306) and CodeOfError (id3307) are
	/// consecutive but separate entries; any error code displayed with them comes from the caller.
	/// </summary>
	public string ErrorConnection
	{
		get
		{
			return (string)Language.listId["id3304"];
		}
	}

	public string BuyBookOfExpNoEffect
	{
		get
		{
			return (string)Language.listId["id8111"];
		}
	}

	public string YouSureYouWantToCancelImprovementOfBuilding
	{
		get
		{
			return (string)Language.listId["id2873"];
		}
	}

	/// <summary>
	/// Pairs with SelectedNumberOfForcesMoreThanStorageCanAccommodate (id1181); this one reads
	/// id1182, and neither getter compares any force count with storage.
	/// </summary>
	public string YouCanImproveStorageOrSelectOtherNumberOfForces
	{
		get
		{
			return (string)Language.listId["id1182"];
		}
	}

	public string ForClanCreationPlayerMustHaveGold
	{
		get
		{
			return (string)Language.listId["id8171"];
		}
	}

	/// <summary>
	/// Three return prompts read different keys: YouSureYouWantToReturnWarriorsToCity id210,
	/// YouSureYouWantToReturnWarriorsBackToCity id3301 and
	/// YouSureYouWantToReturnReinforcementTroopToCity id5514.
	/// </summary>
	public string YouSureYouWantToReturnWarriorsToCity
	{
		get
		{
			return (string)Language.listId["id210"];
		}
	}

	public string GotoToBuyBookOfExp
	{
		get
		{
			return (string)Language.listId["id8112"];
		}
	}

	public string NotEnoughPointsOfValorForMakingOrder
	{
		get
		{
			return (string)Language.listId["id6015"];
		}
	}

	public string ImpossibleAction
	{
		get
		{
			return (string)Language.listId["id2008"];
		}
	}

	public string CodeOfError
	{
		get
		{
			return (string)Language.listId["id3307"];
		}
	}

	public string YouCannotChooseUnitForRessurection
	{
		get
		{
			return (string)Language.listId["id8113"];
		}
	}

	public string JarlsGodsWillSoonProveTheirKindnessAndRevealRunes
	{
		get
		{
			return (string)Language.listId["id11356"];
		}
	}

	public string YouveAlreadyActivatedSkin2
	{
		get
		{
			return (string)Language.listId["id11486"];
		}
	}

	public string AreYouSureWantUnlinkYourAccountFromService
	{
		get
		{
			return (string)Language.listId["id11503"];
		}
	}

	public string YouHaveToEnterAtLeast3Symbols
	{
		get
		{
			return (string)Language.listId["id2856"];
		}
	}

	/// <summary>
	/// FantomItemDescriptionPart2 (id8094) and FantomItemDescriptionPart1 (id8093) are fetched
	/// independently; joining the two parts into one description is the caller's job.
	/// </summary>
	public string FantomItemDescriptionPart2
	{
		get
		{
			return (string)Language.listId["id8094"];
		}
	}

	public string YouHaventChosenAnyWarriorToRecover
	{
		get
		{
			return (string)Language.listId["id5329"];
		}
	}

	public string DescriptionAlertMonster
	{
		get
		{
			return (string)Language.listId["id7742"];
		}
	}

	public string SendingTradeCaravanIsImpossibleThisJarlIsNoLongerMemberInYourClan
	{
		get
		{
			return (string)Language.listId["id1174"];
		}
	}

	public string IconOfHeroBeenChanged
	{
		get
		{
			return (string)Language.listId["id3340"];
		}
	}

	public string CantResearchByDonateNotEnoughMoney
	{
		get
		{
			return (string)Language.listId["id1033"];
		}
	}

	public string Name
	{
		get
		{
			return (string)Language.listId["id2163"];
		}
	}

	public string RemovingBuilding
	{
		get
		{
			return (string)Language.listId["id3403"];
		}
	}

	public string YouSureYouWantToCancelTrainingOfWarriors
	{
		get
		{
			return (string)Language.listId["id2814"];
		}
	}

	public string LinkingProfile
	{
		get
		{
			return (string)Language.listId["id5326"];
		}
	}

	public string FieldTagIsntFilled
	{
		get
		{
			return (string)Language.listId["id2801"];
		}
	}

	public string DueToChangesInListOfOnslaughtParticipantsThereAreNoMoreFreeSlotsForForcesHoweverYouCanOpenNewSlotAndPlaceThereYourTroop
	{
		get
		{
			return (string)Language.listId["id6244"];
		}
	}

	public string ChooseResourcesThatYouWantToSend
	{
		get
		{
			return (string)Language.listId["id2923"];
		}
	}

	public string FantomItemDescriptionPart1
	{
		get
		{
			return (string)Language.listId["id8093"];
		}
	}

	public string ReachedLimitOnNumberOfTrainedTroops
	{
		get
		{
			return (string)Language.listId["id6076"];
		}
	}

	public string EnterTextOfMessage
	{
		get
		{
			return (string)Language.listId["id2973"];
		}
	}

	public string AbortCollectingResourcesAndReturnTroopToCity
	{
		get
		{
			return (string)Language.listId["id212"];
		}
	}

	/// <summary>
	/// Reads id11509, the key right after AccountNotFound's id11508; the two are separate entries,
	/// and showing them together is up to the caller.
	/// </summary>
	public string AccountNotFound_Text
	{
		get
		{
			return (string)Language.listId["id11509"];
		}
	}

	/// <summary>
	/// MessageDeleted reads id2972 and MessagesDeleted reads id3308; likewise the delete prompts
	/// use id2971 for one message and id2086 for selected messages.
	/// </summary>
	public string MessageDeleted
	{
		get
		{
			return (string)Language.listId["id2972"];
		}
	}

	public string YouCantQuitClanCauseYouAreItsLeaderToBeAbleToLeaveClanYouMustFirstDelegatePowerAnotherClanParticipantChooseNewClanLeader
	{
		get
		{
			return (string)Language.listId["id2114"];
		}
	}

	public string AtThisMomentThereAreAlreadyRunningProcessesYouCanPerformAnotherActionForGoldOrSpeedUpCurrentProcess
	{
		get
		{
			return (string)Language.listId["id3402"];
		}
	}

	public string FieldClanNameIsntFilled
	{
		get
		{
			return (string)Language.listId["id2810"];
		}
	}

	public string ForCreateOnslaughtOrJoinNeedWarBloc
	{
		get
		{
			return (string)Language.listId["id7498"];
		}
	}

	public string AtThisMomentAlreadyInProgressUpgradeOfResearchYouCanSpeedUpProcessUsingGoldOrHireProphet
	{
		get
		{
			return (string)Language.listId["id1826"];
		}
	}

	public string YouSureYouWantToDeleteMessage
	{
		get
		{
			return (string)Language.listId["id2971"];
		}
	}	

	public string YouSureYouWantToReturnReinforcementTroopToCity
	{
		get
		{
			return (string)Language.listId["id5514"];
		}
	}

	public string YouHaveToChooseAtLeast1Warrior
	{
		get
		{
			return (string)Language.listId["id2318"];
		}
	}

	public string YouHaveToIndicateSubjectOfMessage
	{
		get
		{
			return (string)Language.listId["id3302"];
		}
	}

	/// <summary>
	/// The limit of 500 in the name is not enforced here; the getter only returns id3309.
	/// </summary>
	public string MaximumLengthOfMessageNoMoreThan500symbols
	{
		get
		{
			return (string)Language.listId["id3309"];
		}
	}

	public string DeletingPlayerProfileMeansCompleteRemovalOfAllGameAchievementsAfterwardsYouHaveToStartDevelopmentAnewYouSureYouWantToDeleteProfile
	{
		get
		{
			return (string)Language.listId["id231"];
		}
	}

	public string SendUnitsInGoldMineWhenLessCapasity
	{
		get
		{
			return (string)Language.listId["id7818"];
		}
	}

	public string YouSureYouWantToWithdrawRequestForEntryIntoClan
	{
		get
		{
			return (string)Language.listId["id2065"];
		}
	}

	public string YouHaventMadeAnyChangesToNameOfCity
	{
		get
		{
			return (string)Language.listId["id2922"];
		}
	}

	public string ThisAccountAlreadyConnectedToFBProfileWouldYouLikeToCreateNewAccountAndLinkItToYourProfile
	{
		get
		{
			return (string)Language.listId["id5327"];
		}
	}

	public string YouSureYouWantToDeblockSelectedContacts
	{
		get
		{
			return (string)Language.listId["id2419"];
		}
	}

	public string TroopWillReachTargetOfMarchWhithin
	{
		get
		{
			return (string)Language.listId["id5515"];
		}
	}

	public string CityRelocateConditionNoOnslaughts
	{
		get
		{
			return (string)Language.listId["id11436"];
		}
	}

	public string YouSureYouWantToCancelMarchAndReturnTroopInCity
	{
		get
		{
			return (string)Language.listId["id2840"];
		}
	}

	public string UpgradingNToLevelN
	{
		get
		{
			return (string)Language.listId["id3399"];
		}
	}

	public string ImpossibleToDemolishBarracksDuringTrainingWarriorsSpeedUpTrainingProcess
	{
		get
		{
			return (string)Language.listId["id2864"];
		}
	}

	public string YouAlreadyHaveAccountWhereReachedNLevelOfCityYourCurrentLevelIsNWouldYouLikeToSwitchToAnotherAccount
	{
		get
		{
			return (string)Language.listId["id5325"];
		}
	}

	public string NotEnoughGoldForHealingChosenWarriorsGoToBankToBuyGold
	{
		get
		{
			return (string)Language.listId["id2495"];
		}
	}

	/// <summary>
	/// Two disband prompts exist: this one reads id2785, while
	/// YouSureYouWantToDisbandClanAllResourcesExpendedOnItsCreationWillBeLost reads id2854.
	/// </summary>
	public string YouSureYouWantToDisbandClan
	{
		get
		{
			return (string)Language.listId["id2785"];
		}
	}

	public string ThisSlotWillAvailableAfterWorkshopMaxLevel
	{
		get
		{
			return (string)Language.listId["id8261"];
		}
	}

	public string CityRelocateConditionNoReinforcesOtherJarls
	{
		get
		{
			return (string)Language.listId["id8297"];
		}
	}

	public string DismantleEquipmentInlaidGems
	{
		get
		{
			return (string)Language.listId["id8258"];
		}
	}

	public string ImpossibleToDemolishInfirmaryDuringRecoveringWarriorsSpeedUpRecoveringProcess
	{
		get
		{
			return (string)Language.listId["id2863"];
		}
	}

	public string YouSureYouWantToDisbandClanAllResourcesExpendedOnItsCreationWillBeLost
	{
		get
		{
			return (string)Language.listId["id2854"];
		}
	}

	public string ImpossibleToTrainForcesFoodConsumptionExceedsItsProduction
	{
		get
		{
			return (string)Language.listId["id2011"];
		}
	}

	/// <summary>
	/// SelectAccount (id5324), the switch-account prompt (id5325), LinkingProfile (id5326) and the
	/// already-connected prompt (id5327) are consecutive keys, each read on its own with no account
	/// logic here.
	/// </summary>
	public string SelectAccount
	{
		get
		{
			return (string)Language.listId["id5324"];
		}
	}

	public string NotEnoughGoldForRessurection
	{
		get
		{
			return (string)Language.listId["id8108"];
		}
	}

	public string TimeOfOperationOfPeaceTreaty
	{
		get
		{
			return (string)Language.listId["id2803"];
		}
	}

	public string ReachedMaxNumberMarches
	{
		get
		{
			return (string)Language.listId["id943"];
		}
	}

	public string TillEndOfCollectingResourcesLeft
	{
		get
		{
			return (string)Language.listId["id211"];
		}
	}

	public string AttackImpossibleCityIsUnderPeaceTreaty
	{
		get
		{
			return (string)Language.listId["id1704"];
		}
	}

	/// <summary>
	/// Reads id6003; YouHaveToChooseAtLeast1Warrior (id2318) and
	/// YouHaveToIncludeInTroopAtLeastOneWarrior (id3338) are separate entries with similar names.
	/// </summary>
	public string NecessarySelect1Warrior
	{
		get
		{
			return (string)Language.listId["id6003"];
		}	
	}

	public string HireSecondConstructor
	{
		get	
		{
			return (string)Language.listId["id1824"];
		}
	}

	public string YouSureYouWantToReturnWarriorsBackToCity
	{
		get
		{
			return (string)Language.listId["id3301"];
		}
	}

	public string TryToRestartItInAFewMinutesOrContactSupport
	{
		get
		{
			return (string)Language.listId["id3306"];
		}
	}

	public string ToApplyThisItemYouHaveToBeInClanAndBeItsLeader
	{
		get
		{
			return (string)Language.listId["id5343"];
		}
	}

	public string NoAvailableForces
	{
		get
		{
			return (string)Language.listId["id944"];
		}
	}

	public string IfYouDisconnectFBConnectOptionApplicationAccountRegisteredOnThisDeviceWillBeActivatedContinueDisablingOption
	{
		get
		{
			return (string)Language.listId["id6294"];
		}
	}

	public string MessagesDeleted
	{
		get
		{
			return (string)Language.listId["id3308"];
		}
	}

	public string ConditionsOfOnslaught
	{
		get
		{
			return (string)Language.listId["id6218"];
		}
	}

	/// <summary>
	/// The 1000 in the name is not checked against any balance; this reads id2038, while
	/// ForClanCreationPlayerMustHaveGold reads id8171.
	/// </summary>
	public string ToCreateClanYouMustHave1000GoldGoToBankToPurchaseGold
	{
		get
		{
			return (string)Language.listId["id2038"];
		}
	}

	public string YouSureYouWantToCancelUpgradingResearches
	{
		get
		{
			return (string)Language.listId["id3408"];
		}
	}

	public string NotEnoughMemoryOnDevice
	{
		get
		{
			return (string)Language.listId["id8050"];
		}
	}

	public string IfInterruptProcessOfRecoveryOfWarriorsSpentResourcesWontBeRefundedYouSureYouWantToDoThis
	{
		get
		{
			return (string)Language.listId["id2267"];
		}
	}

	public string SuchHeroNameIsUnacceptable
	{
		get
		{
			return (string)Language.listId["id3335"];
		}
	}

	public string DeleteProfileOfPlayer
	{
		get
		{
			return (string)Language.listId["id2435"];
		}
	}

	public string YouSureYouWantToDeleteSelectedMessages
	{
		get
		{
			return (string)Language.listId["id2086"];
		}
	}

	/// <summary>
	/// Returns thirteen entries, id5869 through id5881 in ascending order, so index 0 holds id5869
	/// and index 12 holds id5881. Values are added exactly as the table returns them, without the
	/// string cast used by the single properties, so each element keeps whatever type the table
	/// stores.
	/// </summary>
	public JSONArray PushNotifications
	{
		get
		{
			// Once built, the same array object is returned on every read; a caller that adds to
			// or removes from it changes what every later reader of this instance sees.
			if (_PushNotifications != null) {
				return _PushNotifications;
			}
			
			// The new array is stored in the field before it is filled, so if a lookup below
			// throws, the field already holds a partly filled array, and later reads return that
			// array as it is.
			_PushNotifications = new JSONArray();
			// The order of these calls sets each entry's index; inserting a key in the middle
			// shifts every later index by one, so any code that reads entries by position would
			// then get different text.
			_PushNotifications.Add(Language.listId["id5869"]);
			_PushNotifications.Add(Language.listId["id5870"]);
			_PushNotifications.Add(Language.listId["id5871"]);
			_PushNotifications.Add(Language.listId["id5872"]);
			_PushNotifications.Add(Language.listId["id5873"]);
			_PushNotifications.Add(Language.listId["id5874"]);
			_PushNotifications.Add(Language.listId["id5875"]);
			_PushNotifications.Add(Language.listId["id5876"]);
			_PushNotifications.Add(Language.listId["id5877"]);
			_PushNotifications.Add(Language.listId["id5878"]);
			_PushNotifications.Add(Language.listId["id5879"]);
			_PushNotifications.Add(Language.listId["id5880"]);
			_PushNotifications.Add(Language.listId["id5881"]);

			return _PushNotifications;
		}
	}

	/// <summary>
	/// Builds ninety-two entries in a fixed order that is not sorted by key: indices 0 to 45 are
	/// id4997 through id5042; the list then continues with id5319 and drops back to id642 and id643
	/// at indices 47 and 48.
	/// </summary>
	public JSONArray Notifications
	{
		get
		{
			// A repeat read skips all ninety-two lookups and returns the array built the first
			// time, including any changes callers have made to it since.
			if (_Notifications != null) {
				return _Notifications;
			}

			_Notifications = new JSONArray();
			_Notifications.Add(Language.listId["id4997"]);
			_Notifications.Add(Language.listId["id4998"]);
			_Notifications.Add(Language.listId["id4999"]);
			_Notifications.Add(Language.listId["id5000"]);
			_Notifications.Add(Language.listId["id5001"]);
			_Notifications.Add(Language.listId["id5002"]);
			_Notifications.Add(Language.listId["id5003"]);
			_Notifications.Add(Language.listId["id5004"]);
			_Notifications.Add(Language.listId["id5005"]);
			_Notifications.Add(Language.listId["id5006"]);
			_Notifications.Add(Language.listId["id5007"]);
			_Notifications.Add(Language.listId["id5008"]);
			_Notifications.Add(Language.listId["id5009"]);
			_Notifications.Add(Language.listId["id5010"]);
			_Notifications.Add(Language.listId["id5011"]);
			_Notifications.Add(Language.listId["id5012"]);
			_Notifications.Add(Language.listId["id5013"]);
			_Notifications.Add(Language.listId["id5014"]);
			_Notifications.Add(Language.listId["id5015"]);
			_Notifications.Add(Language.listId["id5016"]);
			_Notifications.Add(Language.listId["id5017"]);
			_Notifications.Add(Language.listId["id5018"]);
			_Notifications.Add(Language.listId["id5019"]);
			_Notifications.Add(Language.listId["id5020"]);
			_Notifications.Add(Language.listId["id5021"]);
			_Notifications.Add(Language.listId["id5022"]);
			_Notifications.Add(Language.listId["id5023"]);
			_Notifications.Add(Language.listId["id5024"]);
			_Notifications.Add(Language.listId["id5025"]);
			_Notifications.Add(Language.listId["id5026"]);
			_Notifications.Add(Language.listId["id5027"]);
			_Notifications.Add(Language.listId["id5028"]);
			_Notifications.Add(Language.listId["id5029"]);
			_Notifications.Add(Language.listId["id5030"]);
			_Notifications.Add(Language.listId["id5031"]);
			_Notifications.Add(Language.listId["id5032"]);
			_Notifications.Add(Language.listId["id5033"]);
			_Notifications.Add(Language.listId["id5034"]);
			_Notifications.Add(Language.listId["id5035"]);
			_Notifications.Add(Language.listId["id5036"]);
			_Notifications.Add(Language.listId["id5037"]);
			_Notifications.Add(Language.listId["id5038"]);
			_Notifications.Add(Language.listId["id5039"]);
			_Notifications.Add(Language.listId["id5040"]);
			_Notifications.Add(Language.listId["id5041"]);
			_Notifications.Add(Language.listId["id5042"]);
			// id5319 at index 46 ends the contiguous run; everything after it was appended in its
			// own order, so sorting these calls by key would renumber entries 46 to 91.
			_Notifications.Add(Language.listId["id5319"]);
			_Notifications.Add(Language.listId["id642"]);
			_Notifications.Add(Language.listId["id643"]);
			_Notifications.Add(Language.listId["id1705"]);
			_Notifications.Add(Language.listId["id1730"]);
			_Notifications.Add(Language.listId["id1817"]);
			_Notifications.Add(Language.listId["id5684"]);
			_Notifications.Add(Language.listId["id5685"]);
			_Notifications.Add(Language.listId["id5686"]);
			_Notifications.Add(Language.listId["id5687"]);
			_Notifications.Add(Language.listId["id6012"]);
			_Notifications.Add(Language.listId["id6013"]);
			_Notifications.Add(Language.listId["id6014"]);
			_Notifications.Add(Language.listId["id6081"]);
			_Notifications.Add(Language.listId["id6391"]);
			_Notifications.Add(Language.listId["id7500"]);
			_Notifications.Add(Language.listId["id7501"]);
			_Notifications.Add(Language.listId["id7502"]);
			_Notifications.Add(Language.listId["id7724"]);
			_Notifications.Add(Language.listId["id7959"]);
			_Notifications.Add(Language.listId["id7960"]);
			_Notifications.Add(Language.listId["id7961"]);
			// id2921 sits at index 68, between id7961 and id8086, another place where position and
			// key order disagree.
			_Notifications.Add(Language.listId["id2921"]);
			_Notifications.Add(Language.listId["id8086"]);
			_Notifications.Add(Language.listId["id8256"]);
			_Notifications.Add(Language.listId["id11335"]);
			_Notifications.Add(Language.listId["id11354"]);
			_Notifications.Add(Language.listId["id11355"]);
			_Notifications.Add(Language.listId["id11366"]);
			_Notifications.Add(Language.listId["id11546"]);
			_Notifications.Add(Language.listId["id11547"]);
			_Notifications.Add(Language.listId["id11648"]);
			_Notifications.Add(Language.listId["id11649"]);
			_Notifications.Add(Language.listId["id11650"]);
			_Notifications.Add(Language.listId["id11843"]);
			_Notifications.Add(Language.listId["id11844"]);
			_Notifications.Add(Language.listId["id12122"]);
			// id12460 through id12468 fill the last nine slots, indices 83 to 91; a new call
			// appended after id12468 would become index 92 without moving any existing entry.
			_Notifications.Add(Language.listId["id12460"]);
			_Notifications.Add(Language.listId["id12461"]);
			_Notifications.Add(Language.listId["id12462"]);
			_Notifications.Add(Language.listId["id12463"]);
			_Notifications.Add(Language.listId["id12464"]);
			_Notifications.Add(Language.listId["id12465"]);
			_Notifications.Add(Language.listId["id12466"]);
			_Notifications.Add(Language.listId["id12467"]);
			_Notifications.Add(Language.listId["id12468"]);
			
			return _Notifications;
		}
	}

	/// <summary>
	/// Builds 116 entries. The first run, id267 through id289, takes indices 0 to 22, and id1119
	/// through id1139 follow at indices 23 to 43.
	/// </summary>
	public JSONArray Warnings
	{
		get
		{
			if (_Warnings != null) {
				return _Warnings;
			}
			
			_Warnings = new JSONArray();
			_Warnings.Add(Language.listId["id267"]);
			_Warnings.Add(Language.listId["id268"]);
			_Warnings.Add(Language.listId["id269"]);
			_Warnings.Add(Language.listId["id270"]);
			_Warnings.Add(Language.listId["id271"]);
			_Warnings.Add(Language.listId["id272"]);
			_Warnings.Add(Language.listId["id273"]);
			_Warnings.Add(Language.listId["id274"]);
			_Warnings.Add(Language.listId["id275"]);
			_Warnings.Add(Language.listId["id276"]);
			_Warnings.Add(Language.listId["id277"]);
			_Warnings.Add(Language.listId["id278"]);
			_Warnings.Add(Language.listId["id279"]);
			_Warnings.Add(Language.listId["id280"]);
			_Warnings.Add(Language.listId["id281"]);
			_Warnings.Add(Language.listId["id282"]);
			_Warnings.Add(Language.listId["id283"]);
			_Warnings.Add(Language.listId["id284"]);
			_Warnings.Add(Language.listId["id285"]);
			_Warnings.Add(Language.listId["id286"]);
			_Warnings.Add(Language.listId["id287"]);
			_Warnings.Add(Language.listId["id288"]);
			_Warnings.Add(Language.listId["id289"]);
			_Warnings.Add(Language.listId["id1119"]);
			_Warnings.Add(Language.listId["id1120"]);
			_Warnings.Add(Language.listId["id1121"]);
			_Warnings.Add(Language.listId["id1122"]);
			_Warnings.Add(Language.listId["id1123"]);
			_Warnings.Add(Language.listId["id1124"]);
			_Warnings.Add(Language.listId["id1125"]);
			_Warnings.Add(Language.listId["id1126"]);
			_Warnings.Add(Language.listId["id1127"]);
			_Warnings.Add(Language.listId["id1128"]);
			_Warnings.Add(Language.listId["id1129"]);
			_Warnings.Add(Language.listId["id1130"]);
			_Warnings.Add(Language.listId["id1131"]);
			_Warnings.Add(Language.listId["id1132"]);
			_Warnings.Add(Language.listId["id1133"]);
			_Warnings.Add(Language.listId["id1134"]);
			_Warnings.Add(Language.listId["id1135"]);
			_Warnings.Add(Language.listId["id1136"]);
			_Warnings.Add(Language.listId["id1137"]);
			_Warnings.Add(Language.listId["id1138"]);
			_Warnings.Add(Language.listId["id1139"]);
			// id1913 to id1919 occupy indices 44 to 50, followed by id2778 to id2783 at indices 51
			// to 56, id2793 at 57, id2800 at 58 and id2868 at 59.
			_Warnings.Add(Language.listId["id1913"]);
			_Warnings.Add(Language.listId["id1914"]);
			_Warnings.Add(Language.listId["id1915"]);
			_Warnings.Add(Language.listId["id1916"]);
			_Warnings.Add(Language.listId["id1917"]);
			_Warnings.Add(Language.listId["id1918"]);
			_Warnings.Add(Language.listId["id1919"]);
			_Warnings.Add(Language.listId["id2778"]);
			_Warnings.Add(Language.listId["id2779"]);
			_Warnings.Add(Language.listId["id2780"]);
			_Warnings.Add(Language.listId["id2781"]);
			_Warnings.Add(Language.listId["id2782"]);
			_Warnings.Add(Language.listId["id2783"]);
			_Warnings.Add(Language.listId["id2793"]);
			_Warnings.Add(Language.listId["id2800"]);
			_Warnings.Add(Language.listId["id2868"]);
			// id1955 at index 60 and the run id1731 to id1735 at indices 61 to 65 come after
			// higher keys, so this list is ordered by position, not by key; keep this sequence
			// when editing.
			_Warnings.Add(Language.listId["id1955"]);
			_Warnings.Add(Language.listId["id1731"]);
			_Warnings.Add(Language.listId["id1732"]);
			_Warnings.Add(Language.listId["id1733"]);
			_Warnings.Add(Language.listId["id1734"]);
			_Warnings.Add(Language.listId["id1735"]);
			_Warnings.Add(Language.listId["id1769"]);
			_Warnings.Add(Language.listId["id6131"]);
			_Warnings.Add(Language.listId["id6132"]);
			_Warnings.Add(Language.listId["id6133"]);
			_Warnings.Add(Language.listId["id6284"]);
			_Warnings.Add(Language.listId["id6285"]);
			_Warnings.Add(Language.listId["id6286"]);
			_Warnings.Add(Language.listId["id6287"]);
			_Warnings.Add(Language.listId["id6288"]);
			_Warnings.Add(Language.listId["id6289"]);
			_Warnings.Add(Language.listId["id6392"]);
			_Warnings.Add(Language.listId["id6393"]);
			_Warnings.Add(Language.listId["id6394"]);
			_Warnings.Add(Language.listId["id6395"]);
			_Warnings.Add(Language.listId["id6396"]);
			_Warnings.Add(Language.listId["id6806"]);
			_Warnings.Add(Language.listId["id6807"]);
			_Warnings.Add(Language.listId["id6808"]);
			_Warnings.Add(Language.listId["id6809"]);
			_Warnings.Add(Language.listId["id7725"]);
			_Warnings.Add(Language.listId["id7726"]);
			_Warnings.Add(Language.listId["id7727"]);
			_Warnings.Add(Language.listId["id7728"]);
			_Warnings.Add(Language.listId["id8046"]);
			_Warnings.Add(Language.listId["id8047"]);
			_Warnings.Add(Language.listId["id8048"]);
			_Warnings.Add(Language.listId["id8216"]);
			_Warnings.Add(Language.listId["id8217"]);
			_Warnings.Add(Language.listId["id8218"]);
			_Warnings.Add(Language.listId["id8219"]);
			_Warnings.Add(Language.listId["id8220"]);
			_Warnings.Add(Language.listId["id8221"]);
			// From id11332 at index 98 onward, most entries are single keys rather than runs; the
			// final entry, id12483, is index 115, so appending a new call gives index 116.
			_Warnings.Add(Language.listId["id11332"]);
			_Warnings.Add(Language.listId["id11333"]);
			_Warnings.Add(Language.listId["id11359"]);
			_Warnings.Add(Language.listId["id11360"]);
			_Warnings.Add(Language.listId["id11510"]);
			_Warnings.Add(Language.listId["id11511"]);
			_Warnings.Add(Language.listId["id11545"]);
			_Warnings.Add(Language.listId["id11550"]);
			_Warnings.Add(Language.listId["id11586"]);
			_Warnings.Add(Language.listId["id11637"]);
			_Warnings.Add(Language.listId["id11638"]);
			_Warnings.Add(Language.listId["id11641"]);
			_Warnings.Add(Language.listId["id11647"]);
			_Warnings.Add(Language.listId["id11665"]);
			_Warnings.Add(Language.listId["id11674"]);
			_Warnings.Add(Language.listId["id11675"]);
			_Warnings.Add(Language.listId["id12026"]);
			_Warnings.Add(Language.listId["id12483"]);

			return _Warnings;
		}
	}
}
