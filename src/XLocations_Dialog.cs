/*
 * Provides the texts of the map location window. Most properties read one fixed key from
 * Language.listId on every access and cast it to string, so they always reflect the table's
 * current contents. Timing is the one exception: it gathers six entries into a JSONArray on first
 * read, keeps that array in _Timing and returns the same instance afterwards. Callers therefore
 * see the texts present at the first Timing read, and any change a caller makes to the returned
 * array is visible to every later reader of this instance.
 */
using UnityEngine;
using SimpleJson;

public class XLocations_Dialog
{
	/// <summary>
	/// This field is null until Timing is first read. Once set, it is never cleared or rebuilt, so
	/// it acts as a cache for the life of this instance.
	/// </summary>
	private JSONArray _Timing ;

	public string WoodAmount
	{
		get{ return (string)Language.listId["id1103"] ; }
	}
	public string MovingCityIsImpossible
	{
		get{ return (string)Language.listId["id2794"] ; }
	}
	public string InfoGoldMine_TextCaption
	{
		get{ return (string)Language.listId["id7540"] ; }
	}
	/// <summary>
	/// Invaders_Text_Part1 reads id7866, while Part2 and Part3 read id7930 and id7932. The captions
	/// at id7929 and id7931 fall between them.
	/// </summary>
	public string Invaders_Text_Part3
	{
		get{ return (string)Language.listId["id7932"] ; }
	}
	public string Title
	{
		get{ return (string)Language.listId["id6326"] ; }
	}
	public string Connected_Win_Name_BeginningOfOnslaught
	{
		get{ return (string)Language.listId["id6252"] ; }
	}
	public string PlacePowerCapturedYourClanAndIsInProtectedYouCanSendItToTheirReinforcement
	{
		get{ return (string)Language.listId["id6451"] ; }
	}
	/// <summary>
	/// This property reads id2795 and MovingCityIsImpossible reads id2794, so the two are distinct
	/// entries despite their near-identical names.
	/// </summary>
	public string MovingCityIsPossible
	{
		get{ return (string)Language.listId["id2795"] ; }
	}
	public string ThisLocationIsFree
	{
		get{ return (string)Language.listId["id1100"] ; }
	}
	public string YourForcesAreLeavingLocation
	{
		get{ return (string)Language.listId["id1112"] ; }
	}
	public string IsMissing
	{
		get{ return (string)Language.listId["id1792"] ; }
	}
	public string LocationNotCaptured
	{
		get{ return (string)Language.listId["id1099"] ; }
	}
	public string Invaders_Text_Part1
	{
		get{ return (string)Language.listId["id7866"] ; }
	}
	/// <summary>
	/// This property reads id2007, not the id2145 used by Power on the clan request screen, so the
	/// two labels can differ.
	/// </summary>
	public string Power
	{
		get{ return (string)Language.listId["id2007"] ; }
	}
	public string Invaders_Text_Part2
	{
		get{ return (string)Language.listId["id7930"] ; }
	}
	public string YourForcesAreInLocation
	{
		get{ return (string)Language.listId["id1110"] ; }
	}
	public string YouCanPlaceYourTownHereButRememberIfAnEnemyAttackIsSuccessfulTownWillBeRelocatedToARandomSpotOnGlobalMap
	{
		get{ return (string)Language.listId["id6811"] ; }
	}
	public string NotCapturedCantMoveTownTownLevelIsAbove5
	{
		get{ return (string)Language.listId["id7452"] ; }
	}
	public string OhJarlGodsFavorYouByRevealingPlaceOfPower
	{
		get{ return (string)Language.listId["id6417"] ; }
	}
	public string LocationCapturedByYourClansman
	{
		get{ return (string)Language.listId["id1807"] ; }
	}
	/// <summary>
	/// This property reads id2796, a different entry from the id2602 read by the hero dialog's
	/// PlayerHas.
	/// </summary>
	public string PlayerHas
	{
		get{ return (string)Language.listId["id2796"] ; }
	}
	public string WithHelpOfItemYouAtAnyMomentCanMoveYourCity
	{
		get{ return (string)Language.listId["id2808"] ; }
	}
	public string WhilePlaceOfPowerIsInStatusUnderProtectionYouCantAttackIt
	{
		get{ return (string)Language.listId["id6323"] ; }
	}
	public string UnderProtection
	{
		get{ return (string)Language.listId["id6322"] ; }
	}
	public string InfoGoldMine_Text
	{
		get{ return (string)Language.listId["id7539"] ; }
	}
	public string YourForcesAreAttackingLocation
	{
		get{ return (string)Language.listId["id1111"] ; }
	}
	public string Level
	{
		get{ return (string)Language.listId["id2797"] ; }
	}
	public string OtherPlayerCityActiveShield
	{
		get{ return (string)Language.listId["id7720"] ; }
	}
	public string ChooseTimeTillBeginningOfJointOnslaughtOfTargetWithinAllForcesUnitedUnderYourBanners
	{
		get{ return (string)Language.listId["id6253"] ; }
	}
	public string CityLevel
	{
		get{ return (string)Language.listId["id1101"] ; }
	}
	public string Coordinates
	{
		get{ return (string)Language.listId["id6325"] ; }
	}
	public string ResourceProductionInProgress
	{
		get{ return (string)Language.listId["id1109"] ; }
	}
	public string InfoGoldOfGodsMine_SpeedText
	{
		get{ return (string)Language.listId["id11609"] ; }
	}
	public string Invaders_Text_Caption2
	{
		get{ return (string)Language.listId["id7931"] ; }
	}
	public string InCityRunsPeaceTreatyAttackOrEspionageIsImpossible
	{
		get{ return (string)Language.listId["id2799"] ; }
	}
	public string LocationLevel
	{
		get{ return (string)Language.listId["id1102"] ; }
	}
	public string MillennialForest
	{
		get{ return (string)Language.listId["id6810"] ; }
	}
	public string SilverAmount
	{
		get{ return (string)Language.listId["id1104"] ; }
	}
	public string MetalAmount
	{
		get{ return (string)Language.listId["id1106"] ; }
	}
	public string InfoGoldOfGodsMine_Text
	{
		get{ return (string)Language.listId["id11610"] ; }
	}
	public string ThisCityBelongsToYou
	{
		get{ return (string)Language.listId["id2804"] ; }
	}
	/// <summary>
	/// This property reads id6019 and its CanNot counterpart below reads id6018. Only the names
	/// tell them apart, not the key order.
	/// </summary>
	public string LocationIsNotCapturedTransferringCityPossible
	{
		get{ return (string)Language.listId["id6019"] ; }
	}
	public string GoldMineDisappear
	{
		get{ return (string)Language.listId["id11652"] ; }
	}
	public string CannotAttackLocationCapturedByJarlOfYourClan
	{
		get{ return (string)Language.listId["id1808"] ; }
	}
	public string Invaders_Text_Caption1
	{
		get{ return (string)Language.listId["id7929"] ; }
	}
	public string ThisIsYourCity
	{
		get{ return (string)Language.listId["id2004"] ; }
	}
	public string Open
	{
		get{ return (string)Language.listId["id6320"] ; }
	}
	public string CitiesOfOtherJarlsUsuallyAreGoodProtectedButInCaseOfSuccessfulAttackLootWillCompensateAllLosses
	{
		get{ return (string)Language.listId["id2798"] ; }
	}
	public string ClansChief
	{
		get{ return (string)Language.listId["id6402"] ; }
	}
	public string PlacePowerCapturedByAStrangerClansAndIsInProtectedAttackLocationIsNotPossible
	{
		get{ return (string)Language.listId["id6450"] ; }
	}
	public string City
	{
		get{ return (string)Language.listId["id6324"] ; }
	}
	public string StoneAmount
	{
		get{ return (string)Language.listId["id1108"] ; }
	}
	public string Status
	{
		get{ return (string)Language.listId["id6319"] ; }
	}
	public string GoldOfTheGodsTimer_Text
	{
		get{ return (string)Language.listId["id11608"] ; }
	}
	public string LocationCapturedByAnotherPlayer
	{
		get{ return (string)Language.listId["id1113"] ; }
	}
	public string RequiredItemsIsMissing
	{
		get{ return (string)Language.listId["id7451"] ; }
	}
	public string CoordinatesChiefs
	{
		get{ return (string)Language.listId["id6449"] ; }
	}
	public string LocationIsNotCapturedTransferringCityCanNot
	{
		get{ return (string)Language.listId["id6018"] ; }
	}
	public string GoldAmount
	{
		get{ return (string)Language.listId["id1107"] ; }
	}
	public string Siege
	{
		get{ return (string)Language.listId["id6321"] ; }
	}
	public string FoodAmount
	{
		get{ return (string)Language.listId["id1105"] ; }
	}
	public string Alliance
	{
		get{ return (string)Language.listId["id2006"] ; }
	}
	/// <summary>
	/// The index order follows the Add calls below: Timing[0] holds the id6255 entry, Timing[5]
	/// holds the id6260 entry, and Count is 6.
	/// </summary>
	public JSONArray Timing
	{
		get
		{
			// A non-null field means the array was already built. Returning it skips the lookups,
			// so later changes to the table do not reach this array.
			if(_Timing!=null)
			{
				return _Timing;
			}

			// The array is built only on the first read. Its six keys, id6255 to id6260, are
			// consecutive and are added in ascending order.
			_Timing = new JSONArray() ;
			_Timing.Add(Language.listId["id6255"]);
			_Timing.Add(Language.listId["id6256"]);
			_Timing.Add(Language.listId["id6257"]);
			_Timing.Add(Language.listId["id6258"]);
			_Timing.Add(Language.listId["id6259"]);
			_Timing.Add(Language.listId["id6260"]);

			// This returns the cached instance itself, not a copy.
			return _Timing;
		}
	}
}
