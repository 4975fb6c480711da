/// <summary>
/// Supplies the captions of the daily-entry reward dialog. Each getter reads a fixed key from
/// Language.listId and casts it to string on every access, storing nothing.
/// </summary>
public class XRewardForDailyEntranceToGame_Dialog
{
	public string Win_Name
	{
		get
		{
			return (string)Language.listId["id2974"];
		}
	}

	public string RewardForToday
	{
		get
		{
			return (string)Language.listId["id2977"];
		}
	}

	public string EnterGameEveryDayAndGetGiftsForLoyaltyToOdin
	{
		get
		{
			return (string)Language.listId["id2975"];
		}
	}

	public string RewardForDaysInTheGame
	{
		get
		{
			return (string)Language.listId["id5806"];
		}
	}

	public string VipPoints
	{
		get
		{
			return (string)Language.listId["id5803"];
		}
	}

	public string EnterGameTomorrowAndGet
	{
		get
		{
			return (string)Language.listId["id2978"];
		}
	}
}
