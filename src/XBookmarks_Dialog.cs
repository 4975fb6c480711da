/// <summary>
/// Holds the localized texts of the bookmarks dialog as read-only string properties. Each getter
/// does one lookup in Language.listId with a fixed key and casts the result to string. No value is
/// cached, so a replaced language table is reflected at the next read, and the properties can be
/// read in any order.
/// </summary>
public class XBookmarks_Dialog
{
	public string GoToCoordinates
	{
		get
		{
			return (string)Language.listId["id937"];
		}
	}

	/// <summary>
	/// Only the message is supplied here; this class does no coordinate checking.
	/// </summary>
	public string EnteredWrongCoordinates
	{
		get
		{
			return (string)Language.listId["id929"];
		}
	}

	public string All
	{
		get
		{
			return (string)Language.listId["id927"];
		}
	}

	public string LocationLevel
	{
		get
		{
			return (string)Language.listId["id935"];
		}
	}

	public string EditBookmark
	{
		get
		{
			return (string)Language.listId["id938"];
		}
	}

	public string EnterCoordinates
	{
		get
		{
			return (string)Language.listId["id928"];
		}
	}

	public string AttachBookmark
	{
		get
		{
			return (string)Language.listId["id1087"];
		}
	}

	public string ToAddBookmark
	{
		get
		{
			return (string)Language.listId["id2316"];
		}
	}

	public string NoBookmarksAreMade
	{
		get
		{
			return (string)Language.listId["id926"];
		}
	}

	/// <summary>
	/// Returns text only; no bookmark limit is computed or held by this getter.
	/// </summary>
	public string MaximumBookmarks
	{
		get
		{
			return (string)Language.listId["id7735"];
		}
	}

	public string YouCanChangeCommentAndColour
	{
		get
		{
			return (string)Language.listId["id930"];
		}
	}

	public string LimitBookmarksPlayerCanIncreaseAmount
	{
		get
		{
			return (string)Language.listId["id7739"];
		}
	}

	public string UseBookmarks
	{
		get
		{
			return (string)Language.listId["id7734"];
		}
	}

	public string AddBookmark
	{
		get
		{
			return (string)Language.listId["id939"];
		}
	}

	/// <summary>
	/// Power, Level, Alliance, ThisIsYourCity and ThereIsNot read keys id1114–id1118, apart from
	/// the other bookmark keys. The key, not the property name, decides the text:
	/// XAlliance_PlayerIn_Dialog.Power reads a different key (id2071).
	/// </summary>
	public string Power
	{
		get
		{
			return (string)Language.listId["id1116"];
		}
	}

	public string Bookmarks
	{
		get
		{
			return (string)Language.listId["id924"];
		}
	}

	public string YouSureDeleteBookmark
	{
		get
		{
			return (string)Language.listId["id941"];
		}
	}

	public string YouCanAddYourCommentToBookmark
	{
		get
		{
			return (string)Language.listId["id2875"];
		}
	}

	public string NoBookmarkMatchesParameters
	{
		get
		{
			return (string)Language.listId["id925"];
		}
	}

	public string QuantityOfResourse
	{
		get
		{
			return (string)Language.listId["id936"];
		}
	}

	public string YouCanAddBookmarkAndComment
	{
		get
		{
			return (string)Language.listId["id1084"];
		}
	}

	public string ColourOfBookmark
	{
		get
		{
			return (string)Language.listId["id2807"];
		}
	}

	public string YouAreSureIncreaseAmountBookmarks
	{
		get
		{
			return (string)Language.listId["id7740"];
		}
	}

	public string Location
	{
		get
		{
			return (string)Language.listId["id931"];
		}
	}

	public string YourComment
	{
		get
		{
			return (string)Language.listId["id932"];
		}
	}

	public string Alliance
	{
		get
		{
			return (string)Language.listId["id1118"];
		}
	}

	public string ThisIsYourCity
	{
		get
		{
			return (string)Language.listId["id1114"];
		}
	}

	public string ChooseBookmarkColour
	{
		get
		{
			return (string)Language.listId["id934"];
		}
	}

	/// <summary>
	/// The name mentions a limit, but no length is checked here; the getter only returns the
	/// looked-up text.
	/// </summary>
	public string YourCommentMax40
	{
		get
		{
			return (string)Language.listId["id933"];
		}
	}

	public string AmountBookmarks
	{
		get
		{
			return (string)Language.listId["id7738"];
		}
	}

	public string Level
	{
		get
		{
			return (string)Language.listId["id1115"];
		}
	}

	public string Comment
	{
		get
		{
			return (string)Language.listId["id2806"];
		}
	}

	public string DeleteBookmark
	{
		get
		{
			return (string)Language.listId["id940"];
		}
	}

	public string BtnIncrease
	{
		get
		{
			return (string)Language.listId["id7737"];
		}
	}

	public string YouCanIncreaseAmountBookmarks
	{
		get
		{
			return (string)Language.listId["id7736"];
		}
	}

	public string Coordinates
	{
		get
		{
			return (string)Language.listId["id2805"];
		}
	}

	public string ThereIsNot
	{
		get
		{
			return (string)Language.listId["id1117"];
		}
	}
}
