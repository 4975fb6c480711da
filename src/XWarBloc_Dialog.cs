/// <summary>
/// Holds the captions of the onslaught dialog. Each getter performs its own lookup of a fixed key
/// in Language.listId and casts the result to string, keeping no state between reads.
/// </summary>
public class XWarBloc_Dialog
{
	public string Tab_Onslaughts
	{
		get
		{
			return (string)Language.listId["id6225"];
		}
	}

	public string TimeBeforeArrivalToTarget
	{
		get
		{
			return (string)Language.listId["id6250"];
		}
	}

	/// <summary>
	/// Returns message text only; clan membership is not checked here.
	/// </summary>
	public string OnlyClanMembersCanFormOnslaughtsOrParticipateInThem
	{
		get
		{
			return (string)Language.listId["id7499"];
		}
	}

	public string TimeUntilBeginningOfOnslaught
	{
		get
		{
			return (string)Language.listId["id6228"];
		}
	}

	public string Tab_Info
	{
		get
		{
			return (string)Language.listId["id6224"];
		}
	}

	public string AvailableOnslaughtsIsMissing
	{
		get
		{
			return (string)Language.listId["id6301"];
		}
	}

	public string ParticipantsOfOnslaught
	{
		get
		{
			return (string)Language.listId["id6226"];
		}
	}

	public string Forces
	{
		get
		{
			return (string)Language.listId["id6227"];
		}
	}
}
