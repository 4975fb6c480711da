/*
 * Serves news-window text in two forms. String getters look up one fixed key in Language.listId on
 * every read, while four JSONArray getters each build a two-entry list on first read and return
 * that same list afterward. Array contents are therefore a snapshot of the table taken at first
 * access.
 */
using SimpleJson;

public class XNews
{
	public string LatestNews
	{
		get
		{
			return (string)Language.listId["id3415"];
		}
	}
	public string PreviousNews
	{
		get
		{
			return (string)Language.listId["id3416"];
		}
	}
	public string NoNews
	{
		get
		{
			return (string)Language.listId["id8374"];
		}
	}
	public string ReadAll
	{
		get
		{
			return (string)Language.listId["id8236"];
		}
	}
	public string BackToTop
	{
		get
		{
			return (string)Language.listId["id8232"];
		}
	}
	public string Win_Name
	{
		get
		{
			return (string)Language.listId["id3296"];
		}
	}
	public string BreakingNews
	{
		get
		{
			return (string)Language.listId["id8225"];
		}
	}
	public string ShowNextNews
	{
		get
		{
			return (string)Language.listId["id8235"];
		}
	}

	/// <summary>
	/// Null until Image is first read. After that it holds the array that every later read returns,
	/// shared by all callers.
	/// </summary>
	private JSONArray _Image;

	public JSONArray Image
	{
		get
		{
			// The null check is the only cache test, so a caller that empties the array does not
			// trigger a rebuild, because the reference stays non-null.
			if (_Image != null)
			{
				return _Image;
			}
			_Image = new JSONArray();
			_Image.Add(Language.listId["id3299"]);
			_Image.Add(Language.listId["id3410"]);
			return _Image;
		}
	}
	private JSONArray _Title;

	public JSONArray Title
	{
		get
		{
			if (_Title != null)
			{
				return _Title;
			}
			_Title = new JSONArray();
			_Title.Add(Language.listId["id3297"]);
			_Title.Add(Language.listId["id3298"]);
			return _Title;
		}
	}
	private JSONArray _Date;

	public JSONArray Date
	{
		get
		{
			if (_Date != null)
			{
				return _Date;
			}
			_Date = new JSONArray();
			_Date.Add(Language.listId["id3411"]);
			_Date.Add(Language.listId["id3412"]);
			return _Date;
		}
	}
	private JSONArray _Content;

	public JSONArray Content
	{
		get
		{
			if (_Content != null)
			{
				return _Content;
			}
			_Content = new JSONArray();
			_Content.Add(Language.listId["id3413"]);
			_Content.Add(Language.listId["id3414"]);
			return _Content;
		}
	}
}
