/*
 * Maps property names to fixed keys in the shared Language.listId table and returns the stored
 * text. Every string property does its lookup on each read, so it reflects the table's contents at
 * that moment. MedalPlace works differently: the first time it is read, it builds a JSONArray from
 * four keys, and from then on it returns that same instance, so it no longer follows later changes
 * to the table. The constructor does no work, and no property depends on another.
 */
using SimpleJson;

public class XMailMoreDetailed_Dialogs {
	/// <summary>
	/// Holds the MedalPlace array once it is built; null means it has not been built yet, and that
	/// is the only check the getter uses to decide whether to build it.
	/// </summary>
	private JSONArray _MedalPlace;
	
	public XMailMoreDetailed_Dialogs() {
	}

	
	/// <summary>
	/// Returns the text exactly as stored under its key, with no formatting or substitution done
	/// here; callers get the raw entry.
	/// </summary>
	public string WinName_YouLeftClan {
		get {
			return Language.listId["id2291"];
		}
	}
	public string WinName_VictoryInCompetition {
		get {
			return Language.listId["id1848"];
		}
	}
	public string ParticipantsOfOnslaught {
		get {
			return Language.listId["id6453"];
		}
	}
	public string WinName_SystemMessage {
		get {
			return Language.listId["id2281"];
		}
	}
	public string Position {
		get {
			return Language.listId["id2303"];
		}
	}
	public string WinName_YourPositionInClanBeenChanged {
		get {
			return Language.listId["id2306"];
		}
	}
	public string YourArmyNotEnoughToHarvestGold {
		get {
			return Language.listId["id7839"];
		}
	}
	public string WinName_PlayerJoinedClan {
		get {
			return Language.listId["id2296"];
		}
	}
	public string WinName_NewPostOnClanWall {
		get {
			return Language.listId["id2300"];
		}
	}
	public string YouAreAlreadyInThisClan {
		get {
			return Language.listId["id6011"];
		}
	}
	public string Reward {
		get {
			return Language.listId["id6446"];
		}
	}
	public string LeaderOfClan {
		get {
			return Language.listId["id2286"];
		}
	}
	public string ReputeProperties {
		get {
			return Language.listId["id6445"];
		}
	}
	public string WinName_NewAchievement {
		get {
			return Language.listId["id1847"];
		}
	}
	public string WinName_RequestDenied {
		get {
			return Language.listId["id2289"];
		}
	}
	public string PlayerBeenChosenNewLeaderOfYourClan {
		get {
			return Language.listId["id2299"];
		}
	}
	public string WinName_InvitationToClan {
		get {
			return Language.listId["id2282"];
		}
	}
	public string InformationAboutPlayer {
		get {
			return Language.listId["id2295"];
		}
	}
	public string YouEarnedNPointsInDailyCompetitionNAndGetReward {
		get {
			return Language.listId["id1849"];
		}
	}
	public string Power {
		get {
			return Language.listId["id2287"];
		}
	}
	public string Participants {
		get {
			return Language.listId["id2288"];
		}
	}
	public string PlayerLeftNewMessageOnClanWall {
		get {
			return Language.listId["id2301"];
		}
	}
	public string WinName_InvitationBeenDenied {
		get {
			return Language.listId["id2310"];
		}
	}
	public string WinName_ChosenNewLeaderOfClan {
		get {
			return Language.listId["id2298"];
		}
	}
	public string InformationAboutClan {
		get {
			return Language.listId["id2285"];
		}
	}
	public string WinName_MessageToAllClanParticipants {
		get {
			return Language.listId["id2312"];
		}
	}
	public string Levy {
		get {
			return Language.listId["id6447"];
		}
	}
	public string Information {
		get {
			return Language.listId["id221"];
		}
	}
	public string YouAreInvitedToJoinClan {
		get {
			return Language.listId["id2283"];
		}
	}
	public string PlayerAcceptedInvitationToJoinYourClan {
		get {
			return Language.listId["id2309"];
		}
	}
	public string YourPositionInClanBeenChanged {
		get {
			return Language.listId["id2307"];
		}
	}
	public string PlayerDeniedInvitationToJoinYourClan {
		get {
			return Language.listId["id2311"];
		}
	}
	public string JarlNSentYouGift {
		get {
			return Language.listId["id220"];
		}
	}
	public string PlayerLeftYourClan {
		get {
			return Language.listId["id2294"];
		}
	}
	public string PlayerJoinedYourClan {
		get {
			return Language.listId["id2297"];
		}
	}
	public string PlayerSentYouGift {
		get {
			return Language.listId["id2305"];
		}
	}
	public string PlayerSentMessageToAllClanParticipants {
		get {
			return Language.listId["id2313"];
		}
	}
	public string YourRequestForJoiningClanBeenRejected {
		get {
			return Language.listId["id2290"];
		}
	}
	public string WinName_InvitationAccepted {
		get {
			return Language.listId["id2308"];
		}
	}
	public string YouTookNPlaceInDailyCompetitionNAndGetReward {
		get {
			return Language.listId["id1850"];
		}
	}
	public string YouLeftClan {
		get {
			return Language.listId["id2292"];
		}
	}
	public string WinName_PlayerLeftClan {
		get {
			return Language.listId["id2293"];
		}
	}
	public string WinName_YouReceivedGift {
		get {
			return Language.listId["id2304"];
		}
	}

	/// <summary>
	/// Returns a four-element array whose positions follow the Add order below, so index 0 holds
	/// the entry for id1851 and index 3 the entry for id1854. Callers share the one cached
	/// instance, so adding to or changing it alters what every later read returns.
	/// </summary>
	public JSONArray MedalPlace {
		get {
			if(_MedalPlace != null) {
				return _MedalPlace;
			}
			
			// The field is assigned before any entry is added, so if a lookup below fails partway,
			// later reads find the field non-null and return the array holding only the entries
			// added before the failure.
			_MedalPlace = new JSONArray();
			
			_MedalPlace.Add(Language.listId["id1851"]);
			_MedalPlace.Add(Language.listId["id1852"]);
			_MedalPlace.Add(Language.listId["id1853"]);
			_MedalPlace.Add(Language.listId["id1854"]);
			
			return _MedalPlace;
		}
	}
}
