/// <summary>
/// Each property returns one piece of display text by looking up its fixed "idNNNN" key in
/// Language.listId and casting the result to string. Nothing is stored between reads: every access
/// goes back to the table, so if its contents change, the next read returns the new text. The
/// properties share no state and can be read in any order.
/// </summary>
public class XAlliance_PlayerNotIn_Dialog
{
	public string Tongue
	{
		get
		{
			// The cast is an explicit conversion, not an "as" conversion. If the entry under this
			// key holds an object that is not a string, the getter throws InvalidCastException
			// rather than returning null.
			return (string)Language.listId["id2044"];
		}
	}

	public string SubTab_Outbox
	{
		get
		{
			return (string)Language.listId["id2056"];
		}
	}

	public string Opened
	{
		get
		{
			return (string)Language.listId["id2052"];
		}
	}

	public string SentWho
	{
		get
		{
			return (string)Language.listId["id2062"];
		}
	}

	public string Private
	{
		get
		{
			return (string)Language.listId["id2054"];
		}
	}

	public string YouCanCreateYourOwnClan
	{
		get
		{
			return (string)Language.listId["id2048"];
		}
	}

	public string Participants
	{
		get
		{
			return (string)Language.listId["id2035"];
		}
	}

	/// <summary>
	/// Only the wording is supplied here. Neither this property nor any other member of the class
	/// checks the length of a tag.
	/// </summary>
	public string Tag3To5Symbols
	{
		get
		{
			return (string)Language.listId["id2043"];
		}
	}

	public string EditClanEmblem
	{
		get
		{
			return (string)Language.listId["id2029"];
		}
	}

	public string Leader
	{
		get
		{
			return (string)Language.listId["id2032"];
		}
	}

	public string Tab_CreateClan
	{
		get
		{
			return (string)Language.listId["id2039"];
		}
	}

	/// <summary>
	/// The limit of 50 appears only in the identifier, as does the 20 in ClanNameMax20. This class
	/// counts no characters, so any length rule has to be enforced by whatever code reads the
	/// input.
	/// </summary>
	public string ClanDescriptionMax50
	{
		get
		{
			return (string)Language.listId["id2025"];
		}
	}

	/// <summary>
	/// XItemsOfResourseReplenishment_Dialog has a property of the same name that reads a different
	/// key (id2221). The two Win_Name values are therefore not interchangeable.
	/// </summary>
	public string Win_Name
	{
		get
		{
			return (string)Language.listId["id2047"];
		}
	}

	public string ChooseClanLanguage
	{
		get
		{
			return (string)Language.listId["id2024"];
		}
	}

	public string Power
	{
		get
		{
			return (string)Language.listId["id2036"];
		}
	}

	public string Closed
	{
		get
		{
			return (string)Language.listId["id2053"];
		}
	}

	public string Type
	{
		get
		{
			return (string)Language.listId["id2051"];
		}
	}

	public string ClanNameMax20
	{
		get
		{
			return (string)Language.listId["id2026"];
		}
	}

	public string DataClanAreUpdatedEveryHourFoundClan
	{
		get
		{
			return (string)Language.listId["id2028"];
		}
	}

	public string SubTab_Inbox
	{
		get
		{
			return (string)Language.listId["id2057"];
		}
	}

	public string GeneratesRandomEmblem
	{
		get
		{
			return (string)Language.listId["id2031"];
		}
	}

	public string SentWhen
	{
		get
		{
			return (string)Language.listId["id2061"];
		}
	}

	public string WithdrawRequest
	{
		get
		{
			return (string)Language.listId["id2064"];
		}
	}

	public string ClanIsFull
	{
		get
		{
			return (string)Language.listId["id2055"];
		}
	}

	public string Tab_Requests
	{
		get
		{
			return (string)Language.listId["id2041"];
		}
	}

	public string EditEmblem
	{
		get
		{
			return (string)Language.listId["id2030"];
		}
	}

	public string ReceivedWhen
	{
		get
		{
			return (string)Language.listId["id2063"];
		}
	}

	public string ParameterClanLanguageAllowsYouFindOutMainLanguageOfClan
	{
		get
		{
			return (string)Language.listId["id2033"];
		}
	}

	public string CreatingClanEmblem
	{
		get
		{
			return (string)Language.listId["id2027"];
		}
	}

	public string Tab_SearchClans
	{
		get
		{
			return (string)Language.listId["id2042"];
		}
	}
}
