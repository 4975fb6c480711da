/*
 * Supplies text for a daily competitions dialog, reading every value from Language.listId by a
 * fixed key. The single captions are string properties that look up their key and cast it on each
 * read, so they hold no state. Three list properties instead build a JSONArray the first time they
 * are read, keep it in a private field and return that same instance afterwards. Dialog code can
 * then index these lists by position, so the order of keys in each initializer decides which entry
 * an index yields. SimpleJson supplies the JSONArray type used by those lists.
 */
using SimpleJson;

public class XDailyCompetitions_Dialog
{
	/// <summary>
	/// Cache behind LeagueName; null until that property is first read, after which it holds the
	/// seven-entry array.
	/// </summary>
	private JSONArray _LeagueName;

	/// <summary>
	/// Cache behind TasksForCompetitionName; filled with 21 entries on the first read.
	/// </summary>
	private JSONArray _TasksForCompetitionName;

	/// <summary>
	/// Cache behind TasksForCompetition; filled with 37 entries on the first read.
	/// </summary>
	private JSONArray _TasksForCompetition;

	/// <summary>
	/// Each string property below follows one pattern: look up the key on every get, cast to string
	/// and keep nothing, so if the table is reloaded at runtime the new text shows on the next
	/// read.
	/// </summary>
	public string Clan
	{
		get
		{
			return (string)Language.listId["id5551"];
		}
	}

	public string Tab_Kingdoms
	{
		get
		{
			return (string)Language.listId["id11596"];
		}
	}

	public string NPoints
	{
		get
		{
			return (string)Language.listId["id5570"];
		}
	}

	public string Tab_Bonus
	{
		get
		{
			return (string)Language.listId["id12047"];
		}
	}

	public string ClanPoints
	{
		get
		{
			return (string)Language.listId["id5866"];
		}
	}

	/// <summary>
	/// The keys id11611, id11612 and id11613 are exposed through three separate properties with
	/// different suffixes, so callers choose the text by property name rather than by key order.
	/// </summary>
	public string ThisCompetitionBetweenKingdomsWhichAnyJarl_Task_Text
	{
		get
		{
			return (string)Language.listId["id11612"];
		}
	}

	public string ThisIsAPersonalCompetitionConductedBetweenAllJarlsMeaningOfCompetitionIsSimpleAllJarlsCompetingWithEachOtherTakeAppropriateActionAndGettingPaidForItACertainNumberOfPoints
	{
		get
		{
			return (string)Language.listId["id5576"];
		}
	}

	public string Reward
	{
		get
		{
			return (string)Language.listId["id5569"];
		}
	}

	public string TimeLimitBonus
	{
		get
		{
			return (string)Language.listId["id7919"];
		}
	}

	public string Win_Name
	{
		get
		{
			return (string)Language.listId["id5547"];
		}
	}

	public string ThisCompetitionBetweenKingdomsWhichAnyJarl_Text1
	{
		get
		{
			return (string)Language.listId["id11613"];
		}
	}

	/// <summary>
	/// Has the same property name as in the alliance information dialog but reads a different key
	/// (id5559), so each dialog class keeps its own caption.
	/// </summary>
	public string Tab_Info
	{
		get
		{
			return (string)Language.listId["id5559"];
		}
	}

	public string Tab_Clan
	{
		get
		{
			return (string)Language.listId["id11639"];
		}
	}

	public string InThisDailyCompetitionWithinFixedTimeJarlsfightAmongEachOtherForRightToTakeHighestRankingStepAndGetTheirRewardYouAlsoReceiveSpecialPrizesForAchievementOfEachCheckpoint
	{
		get
		{
			return (string)Language.listId["id5561"];
		}
	}

	public string Tasks
	{
		get
		{
			return (string)Language.listId["id5568"];
		}
	}

	public string EarnPointsByCompletingFollowingTasksDependingOnNumberOfCompletedTasksAndAsResultScoredPointsWillChangeSizeOfRewardYouGetAfterCompletionOfCompetition
	{
		get
		{
			return (string)Language.listId["id5565"];
		}
	}

	public string YourLeague
	{
		get
		{
			return (string)Language.listId["id5571"];
		}
	}

	public string InThisDailyCompetitionWithinAllottedTimeClansAreFightingAmongThemselvesForRightToOccupyHighestLevelRankingCompetitionsAndGetYourRewardYouWillAlsoReceiveSpecialPrizesForAchievementOfEachCheckpoint
	{
		get
		{
			return (string)Language.listId["id5841"];
		}
	}

	public string Completed
	{
		get
		{
			return (string)Language.listId["id5555"];
		}
	}

	public string UntilEndOfCompetition
	{
		get
		{
			return (string)Language.listId["id6116"];
		}
	}

	public string CompetitionCompleted
	{
		get
		{
			return (string)Language.listId["id5558"];
		}
	}

	public string EarnPointsByCompletingQuestsSizeOfAwardsWillDependOnTotalPointsEarnedByAllParticipantsOfYourClanInCourseOfTheCompetition
	{
		get
		{
			return (string)Language.listId["id5865"];
		}
	}

	public string ThisClanCompetitionConductedAmongAllClansMeaningOfCompetitionIsSimpleAllClansAreCompetingWithEachOtherTakeAppropriateActionAndGettingPaidForItACertainNumberOfPointsPleaseNoteThatThisCompetitionMayParticipateOnlyClan
	{
		get
		{
			return (string)Language.listId["id5577"];
		}
	}

	public string ClanAchievements
	{
		get
		{
			return (string)Language.listId["id5847"];
		}
	}

	public string BeCompletedIn
	{
		get
		{
			return (string)Language.listId["id5556"];
		}
	}

	public string MyClanInRanking
	{
		get
		{
			return (string)Language.listId["id11598"];
		}
	}

	public string JarlsMustDefeatInvaders
	{
		get
		{
			return (string)Language.listId["id7876"];
		}
	}

	public string Personal
	{
		get
		{
			return (string)Language.listId["id5552"];
		}
	}

	public string VictoryInKingdomsCompetition
	{
		get
		{
			return (string)Language.listId["id11616"];
		}
	}

	public string ThisCompetitionBetweenKingdomsWhichAnyJarl_Text
	{
		get
		{
			return (string)Language.listId["id11611"];
		}
	}

	public string AllJarlsTakingTopPlacesInTheResultsTableOfTheQuestWillBeRightfullyRewardedForTheirCourageAndDetermination
	{
		get
		{
			return (string)Language.listId["id5580"];
		}
	}

	public string CompetitionWillStartIn
	{
		get
		{
			return (string)Language.listId["id5563"];
		}
	}

	public string TabName
	{
		get
		{
			return (string)Language.listId["id11883"];
		}
	}

	public string YouCannotGainPointsAndGetRewards
	{
		get
		{
			return (string)Language.listId["id12031"];
		}
	}

	public string WillStartIn
	{
		get
		{
			return (string)Language.listId["id5557"];
		}
	}

	public string Global
	{
		get
		{
			return (string)Language.listId["id11580"];
		}
	}

	public string UntilBeginingOfCompetition
	{
		get
		{
			return (string)Language.listId["id6117"];
		}
	}

	public string TypeN
	{
		get
		{
			return (string)Language.listId["id5549"];
		}
	}
	
	/// <summary>
	/// Not the same as Tab_Bonus: this reads id7918, while the tab caption reads id12047.
	/// </summary>
	public string Bonus
	{
		get
		{
			return (string)Language.listId["id7918"];
		}
	}

	public string Leagues
	{
		get
		{
			return (string)Language.listId["id6119"];
		}
	}

	public string VictoryInKingdomsCompetition_Text
	{
		get
		{
			return (string)Language.listId["id11617"];
		}
	}

	public string Upcoming
	{
		get
		{
			return (string)Language.listId["id7544"];
		}
	}

	public string Connected_Win_Name_PointsMemberClan
	{
		get
		{
			return (string)Language.listId["id660"];
		}
	}

	public string YouClanHasnotYetEarnedPointsInThisCompetition
	{
		get
		{
			return (string)Language.listId["id5867"];
		}
	}

	public string NoDailyQuests
	{
		get
		{
			return (string)Language.listId["id5579"];
		}
	}

	public string Ended
	{
		get
		{
			return (string)Language.listId["id7543"];
		}
	}

	public string ShowAllRewards
	{
		get
		{
			return (string)Language.listId["id11882"];
		}
	}

	public string PlaceInRating
	{
		get
		{
			return (string)Language.listId["id5564"];
		}
	}

	public string Tab_Rating
	{
		get
		{
			return (string)Language.listId["id5560"];
		}
	}

	public string ToParticipateInThisKindOfCompetitionYouHaveToJoinClan
	{
		get
		{
			return (string)Language.listId["id6118"];
		}
	}

	public string PointsJarlsWhoJoinedTheClanAfterCompetitionNotCountTheTotalClanPoints
	{
		get
		{
			return (string)Language.listId["id11672"];
		}
	}

	public string TabInvaders
	{
		get
		{
			return (string)Language.listId["id12046"];
		}
	}

	public string Active
	{
		get
		{
			return (string)Language.listId["id7542"];
		}
	}

	public string InvadersDisappear
	{
		get
		{
			return (string)Language.listId["id7875"];
		}
	}

	public string New
	{
		get
		{
			return (string)Language.listId["id5554"];
		}
	}

	public string YouCanViewListOfAllLeaguesInCompetition
	{
		get
		{
			return (string)Language.listId["id6263"];
		}
	}

	public string ParticipateInDailyCompetitionsAndGetForThisVariousItemsResourcesGoldAndOtherValuablePrizesWhichWillProvideYouWithAdditionalAdvantageOverEnemy
	{
		get
		{
			return (string)Language.listId["id5548"];
		}
	}

	/// <summary>
	/// Separate from Points further down, which reads id5567; this one reads id11599, so the two
	/// cannot stand in for each other.
	/// </summary>
	public string Points_Parameter
	{
		get
		{
			return (string)Language.listId["id11599"];
		}
	}

	public string ShowFullList
	{
		get
		{
			return (string)Language.listId["id5574"];
		}
	}

	public string Expected
	{
		get
		{
			return (string)Language.listId["id5553"];
		}
	}

	public string ShowMore
	{
		get
		{
			return (string)Language.listId["id8254"];
		}
	}

	public string JarlsTakingTheTopPlacesInTheQuestWillGetTheirWell_earnedReward
	{
		get
		{
			return (string)Language.listId["id5575"];
		}
	}

	public string Points
	{
		get
		{
			return (string)Language.listId["id5567"];
		}
	}

	public string Elite
	{
		get
		{
			return (string)Language.listId["id5550"];
		}
	}

	public string KingdomN
	{
		get
		{
			return (string)Language.listId["id5573"];
		}
	}

	public string Tab_Points
	{
		get
		{
			return (string)Language.listId["id11558"];
		}
	}

	public string Tab_Clansmen
	{
		get
		{
			return (string)Language.listId["id11597"];
		}
	}

	public string Achievements
	{
		get
		{
			return (string)Language.listId["id5566"];
		}
	}

	public string TillEndOfCompetitionLeft
	{
		get
		{
			return (string)Language.listId["id5562"];
		}
	}

	public string TabInvadersAndBonus
	{
		get
		{
			return (string)Language.listId["id11884"];
		}
	}

	public string Return
	{
		get
		{
			return (string)Language.listId["id7920"];
		}
	}

	/// <summary>
	/// Builds a seven-entry list on first read, in key order id5582 to id5588, so index 0 gives the
	/// id5582 entry and index 6 gives id5588; any index of 7 or more is past the end. Entries are
	/// stored as the raw table values, without the string cast the other properties use.
	/// </summary>
	public JSONArray LeagueName
	{
		get
		{
			// A non-null cache skips the build, so once the list exists, later changes to
			// Language.listId do not reach it.
			if (this._LeagueName != null)
			{
				return this._LeagueName;
			}
			// The assignment inside the return stores the new array in the cache and returns it in
			// one step. Every caller shares this instance, so any edit one of them makes stays for
			// later reads.
			return this._LeagueName = new JSONArray
			{
				Language.listId["id5582"],
				Language.listId["id5583"],
				Language.listId["id5584"],
				Language.listId["id5585"],
				Language.listId["id5586"],
				Language.listId["id5587"],
				Language.listId["id5588"]
			};
		}
	}

	/// <summary>
	/// Twenty-one entries from the consecutive keys id5812 to id5832: index i reads key id(5812 +
	/// i), so index 4 gives id5816.
	/// </summary>
	public JSONArray TasksForCompetitionName
	{
		get
		{
			if (this._TasksForCompetitionName != null)
			{
				return this._TasksForCompetitionName;
			}
			// Positions are fixed by this initializer order; callers that index the list rely on
			// it staying contiguous.
			return this._TasksForCompetitionName = new JSONArray
			{
				Language.listId["id5812"],
				Language.listId["id5813"],
				Language.listId["id5814"],
				Language.listId["id5815"],
				Language.listId["id5816"],
				Language.listId["id5817"],
				Language.listId["id5818"],
				Language.listId["id5819"],
				Language.listId["id5820"],
				Language.listId["id5821"],
				Language.listId["id5822"],
				Language.listId["id5823"],
				Language.listId["id5824"],
				Language.listId["id5825"],
				Language.listId["id5826"],
				Language.listId["id5827"],
				Language.listId["id5828"],
				Language.listId["id5829"],
				Language.listId["id5830"],
				Language.listId["id5831"],
				Language.listId["id5832"]
			};
		}
	}

	/// <summary>
	/// Thirty-seven entries in four key runs. Indices 0 to 20 are id5589 to id5609, 21 to 27 are
	/// id6120 to id6126, 28 to 33 are id8226 to id8231, and 34 to 36 are id11682, id11683 and
	/// id11920. For example, index 22 reads id6121 and index 30 reads id8228. Because the runs are
	/// not contiguous, no single offset turns an index into a key across the whole list.
	/// </summary>
	public JSONArray TasksForCompetition
	{
		get
		{
			// Same cache check as the other two lists: a null field means the list has not been
			// built yet.
			if (this._TasksForCompetition != null)
			{
				return this._TasksForCompetition;
			}
			// Callers index this list by position, so inserting a key in the middle shifts every
			// later index and changes the text those callers get.
			return this._TasksForCompetition = new JSONArray
			{
				Language.listId["id5589"],
				Language.listId["id5590"],
				Language.listId["id5591"],
				Language.listId["id5592"],
				Language.listId["id5593"],
				Language.listId["id5594"],
				Language.listId["id5595"],
				Language.listId["id5596"],
				Language.listId["id5597"],
				Language.listId["id5598"],
				Language.listId["id5599"],
				Language.listId["id5600"],
				Language.listId["id5601"],
				Language.listId["id5602"],
				Language.listId["id5603"],
				Language.listId["id5604"],
				Language.listId["id5605"],
				Language.listId["id5606"],
				Language.listId["id5607"],
				Language.listId["id5608"],
				Language.listId["id5609"],
				Language.listId["id6120"],
				Language.listId["id6121"],
				Language.listId["id6122"],
				Language.listId["id6123"],
				Language.listId["id6124"],
				Language.listId["id6125"],
				Language.listId["id6126"],
				Language.listId["id8226"],
				Language.listId["id8227"],
				Language.listId["id8228"],
				Language.listId["id8229"],
				Language.listId["id8230"],
				Language.listId["id8231"],
				Language.listId["id11682"],
				Language.listId["id11683"],
				Language.listId["id11920"]
			};
		}
	}
}
