/*
 * Holds the signed-in player's state as properties and collections that the managers fill from
 * server events and that screens read. Nothing here contacts the server. A city is created on the
 * first lookup of its id, and the first city created while no current id is set becomes the
 * current one. Mail counts, VIP status and the base kingdom fall back to defaults when no data has
 * arrived.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

/// <summary>
/// The signed-in player's state: what the managers keep from the server's events and the screens read.
/// </summary>
public class User
{
	public User()
	{
		// Cities and Quests have private setters and are assigned only here. The readonly
		// collections are never replaced either, so a reference to any of them stays valid.
		Cities = new Dictionary<int, CityData>();
		Quests = new CurrentQuests();
	}

	#region Profile

	public int Id { get; set; }
	public string Name { get; set; }
	public string Avatar { get; set; }
	public bool UseFbAvatar { get; set; }
	public int Level { get; set; }
	public int Xp { get; set; }
	public int Money { get; set; }
	public double Power { get; set; }
	public double QuestPower { get; set; }
	public int LoyaltyPoints { get; set; }
	public int ValourPoints { get; set; }
	public DateTime ConnectTime { get; set; }
	public DateTime RegisterTime { get; set; }
	public int BaseKingdomId { get; set; }

	public int GetUserBaseKingdomId()
	{
		// A BaseKingdomId of 0 counts as unset and falls back to the current city's kingdom. That
		// read goes through GetCity, so it creates the current city if it is missing.
		return BaseKingdomId != 0 ? BaseKingdomId : CurrentCity.KingdomId;
	}

	#endregion

	#region Cities

	public Dictionary<int, CityData> Cities { get; private set; }
	public int CurrentCityId { get; set; }

	public CityData CurrentCity
	{
		get { return GetCity(CurrentCityId); }
	}

	/// <summary>
	/// The city with this id; the first call for an id creates it, and the first city becomes the current one.
	/// </summary>
	public CityData GetCity(int cityId)
	{
		CityData city;
		if (!Cities.TryGetValue(cityId, out city))
		{
			city = new CityData(cityId);
			Cities[cityId] = city;
			// A CurrentCityId of 0 means no current city. Reading CurrentCity first creates city 0
			// and leaves the id at 0; a later GetCity(5) then makes 5 the current city.
			if (CurrentCityId == 0)
				CurrentCityId = cityId;
		}
		return city;
	}

	#endregion

	#region Alliance

	public AllianceData Alliance { get; set; }
	public AllianceMemberEventData AllianceMembers { get; set; }
	public AllianceMemberRoleType AllianceRole { get; set; }
	public readonly List<AllianceHelpRequestData> AllianceHelpRequests = new List<AllianceHelpRequestData>();
	public readonly List<AllianceHelpRequestData> UserHelpRequests = new List<AllianceHelpRequestData>();
	public AllianceHelpPointsData HelpPointsData { get; set; }
	public readonly Dictionary<int, ItemData> AllianceMarketItems = new Dictionary<int, ItemData>();
	public int AllianceMarketHistoryCount { get; set; }
	public AssaultCountData AssaultCount { get; set; }
	public DignityInfoData AssignedDignity { get; set; }

	/// <summary>
	/// Whether the player already asked the alliance to help with this queue item; its key names it in every city.
	/// </summary>
	public bool ContainsUserHelpRequest(HelpType type, string processKey, int cityId = 0)
	{
		// Linear scan that returns true on the first request matching both type and process key;
		// an empty list gives false.
		foreach (AllianceHelpRequestData request in UserHelpRequests)
		{
			if (request.Type == type && request.ProcessKey == processKey)
				return true;
		}
		return false;
	}

	#endregion

	#region Mail, contacts, chat

	public readonly Dictionary<MailGroup, MailCounterData> MailCounters = new Dictionary<MailGroup, MailCounterData>();

	public int PrivateCount
	{
		get { return GetMailCount(MailGroup.Private); }
	}

	public int SystemCount
	{
		get { return GetMailCount(MailGroup.System); }
	}

	public int BattleCount
	{
		get { return GetMailCount(MailGroup.Battle); }
	}

	private int GetMailCount(MailGroup group)
	{
		MailCounterData counter;
		// A group with no counter received counts as 0 mail.
		return MailCounters.TryGetValue(group, out counter) ? counter.Count : 0;
	}

	public readonly Dictionary<int, ContactData> Contacts = new Dictionary<int, ContactData>();
	public readonly Dictionary<int, BlacklistUserData> BlacklistUsers = new Dictionary<int, BlacklistUserData>();

	#endregion

	#region World

	public readonly Dictionary<Point, WorldLocationData> WorldLocations = new Dictionary<Point, WorldLocationData>();
	public readonly Dictionary<int, BookmarkData> Bookmarks = new Dictionary<int, BookmarkData>();
	public int BookmarkQuantity { get; set; }

	#endregion

	#region Items, boosts, bank, VIP

	public readonly Dictionary<int, ItemData> Items = new Dictionary<int, ItemData>();
	public readonly Dictionary<BoostType, BoostData> Boosts = new Dictionary<BoostType, BoostData>();
	public readonly List<ProductData> BankProduct = new List<ProductData>();
	public readonly List<ProposalData> Proposals = new List<ProposalData>();
	public readonly List<PresentData> PromoAwardPresents = new List<PresentData>();
	public VipStatusData VipStatusData { get; set; }
	public int VipPoints { get; set; }

	public VipStatusType VipStatus
	{
		// Without status data the player counts as InActive.
		get { return VipStatusData != null ? VipStatusData.Status : VipStatusType.InActive; }
	}

	#endregion

	#region Research, units, craft

	public readonly Dictionary<ResearchType, int> Research = new Dictionary<ResearchType, int>();
	public readonly Dictionary<string, ResearchData> ResearchQueue = new Dictionary<string, ResearchData>();
	/// <summary>
	/// Wounded and fallen warriors map unit id to count. Their queues are keyed by queue key, and
	/// UnitsManager fills all four.
	/// </summary>
	public readonly Dictionary<UnitId, int> RecoveryUnits = new Dictionary<UnitId, int>();
	public readonly Dictionary<string, RecoveryData> RecoveryQueue = new Dictionary<string, RecoveryData>();
	public readonly Dictionary<UnitId, int> ResurrectionUnits = new Dictionary<UnitId, int>();
	public readonly Dictionary<string, RecoveryData> ResurrectionQueue = new Dictionary<string, RecoveryData>();
	public readonly Dictionary<int, MaterialData> Materials = new Dictionary<int, MaterialData>();
	public readonly Dictionary<int, JewelData> Jewels = new Dictionary<int, JewelData>();
	public readonly Dictionary<string, JewelCraftData> JewelCraftQueue = new Dictionary<string, JewelCraftData>();
	public readonly Dictionary<string, CraftData> CraftQueue = new Dictionary<string, CraftData>();
	public readonly Dictionary<int, ArmorData> Armor = new Dictionary<int, ArmorData>();

	#endregion

	#region Quests, tasks, competitions

	public CurrentQuests Quests { get; private set; }
	public readonly Dictionary<string, TaskData> Tasks = new Dictionary<string, TaskData>();
	public readonly Dictionary<int, CompetitionData> Competitions = new Dictionary<int, CompetitionData>();
	public CompetitionData CompetitionOpened { get; set; }
	public CompetitionData CompetitionRating { get; set; }

	#endregion
}
