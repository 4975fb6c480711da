/// <summary>
/// Holds the captions of the market dialog. Each getter does a fresh Language.listId lookup with a
/// fixed key and casts the result to string, with no caching or shared state.
/// </summary>
public class XMarket_Dialog
{
	public string ForChosenCriteriaNotFoundAnyClanMember
	{
		get
		{
			return (string)Language.listId["id2917"];
		}
	}

	public string Tab_ResoursesHelp
	{
		get
		{
			return (string)Language.listId["id1184"];
		}
	}

	/// <summary>
	/// Despite its long name, this is a single lookup of id2401, like every other property here.
	/// </summary>
	public string TransferOfResourcesIsOnlyBetweenOneClanParticipantsCurrentlyYouArentInClanButYouCanCreateYourOwnOrJoinExisting
	{
		get
		{
			return (string)Language.listId["id2401"];
		}
	}

	public string NoClanMemberFound
	{
		get
		{
			return (string)Language.listId["id7723"];
		}
	}

	public string Player
	{
		get
		{
			return (string)Language.listId["id2402"];
		}
	}

	public string TotalSelected
	{
		get
		{
			return (string)Language.listId["id1190"];
		}
	}

	public string HelpClanParticipants
	{
		get
		{
			return (string)Language.listId["id2400"];
		}
	}

	/// <summary>
	/// Tax30 only returns the text for id1191. No tax rate is stored or computed here, so this text
	/// depends on nothing but the language table.
	/// </summary>
	public string Tax30
	{
		get
		{
			return (string)Language.listId["id1191"];
		}
	}

	public string ReachedMaxNumberOfTradingCaravansSentAtTheSameTime
	{
		get
		{
			return (string)Language.listId["id2816"];
		}
	}

	public string ToSend
	{
		get
		{
			return (string)Language.listId["id1192"];
		}
	}

	public string YouSendResourcesToPlayer
	{
		get
		{
			return (string)Language.listId["id1188"];
		}
	}

	public string ImproveMarketToSendMoreResources
	{
		get
		{
			return (string)Language.listId["id1193"];
		}
	}

	public string Tab_Info
	{
		get
		{
			return (string)Language.listId["id1183"];
		}
	}

	public string MarchTime
	{
		get
		{
			return (string)Language.listId["id1189"];
		}
	}
}
