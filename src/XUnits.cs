/*
 * Builds three lists of text entries from the shared Language.listId table: Name,
 * Description_short and Description_full. Each getter fills its JSONArray on first read by adding
 * 31 entries in a fixed order, stores it in a private field and returns that same array on every
 * later read. Valid indices therefore run from 0 to 30, and the contents reflect the table as it
 * was at first access. All three key lists change range at the same positions; for example,
 * position 17 reads id1025, id1024 and id1028 respectively.
 */
using SimpleJson;

public class XUnits
{
	/// <summary>
	/// Null until Description_short is first read. It then holds the one array all callers share,
	/// so a caller that changes it changes what every later reader sees.
	/// </summary>
	private JSONArray _Description_short;

	public JSONArray Description_short
	{
		get
		{
			// A non-null field is returned as is, with no check of its length or contents.
			if (_Description_short != null)
			{
				return _Description_short;
			}
			// Entries are added in the order of these lines, so position equals line order: index
			// 0 reads id182 and index 30 reads id11701.
			_Description_short = new JSONArray();
			_Description_short.Add(Language.listId["id182"]);
			_Description_short.Add(Language.listId["id183"]);
			_Description_short.Add(Language.listId["id184"]);
			_Description_short.Add(Language.listId["id185"]);
			_Description_short.Add(Language.listId["id186"]);
			_Description_short.Add(Language.listId["id187"]);
			_Description_short.Add(Language.listId["id188"]);
			_Description_short.Add(Language.listId["id189"]);
			_Description_short.Add(Language.listId["id190"]);
			_Description_short.Add(Language.listId["id191"]);
			_Description_short.Add(Language.listId["id192"]);
			_Description_short.Add(Language.listId["id193"]);
			_Description_short.Add(Language.listId["id194"]);
			_Description_short.Add(Language.listId["id195"]);
			_Description_short.Add(Language.listId["id196"]);
			_Description_short.Add(Language.listId["id197"]);
			_Description_short.Add(Language.listId["id198"]);
			// From index 17 on, keys leave the consecutive run id182 to id198, and the order still
			// follows these lines, not key value.
			_Description_short.Add(Language.listId["id1025"]);
			_Description_short.Add(Language.listId["id1026"]);
			_Description_short.Add(Language.listId["id6140"]);
			_Description_short.Add(Language.listId["id6141"]);
			_Description_short.Add(Language.listId["id6142"]);
			_Description_short.Add(Language.listId["id6143"]);
			_Description_short.Add(Language.listId["id6144"]);
			_Description_short.Add(Language.listId["id6145"]);
			_Description_short.Add(Language.listId["id11686"]);
			_Description_short.Add(Language.listId["id11689"]);
			_Description_short.Add(Language.listId["id11692"]);
			_Description_short.Add(Language.listId["id11695"]);
			_Description_short.Add(Language.listId["id11698"]);
			_Description_short.Add(Language.listId["id11701"]);
			// The value is returned without a cast, so each element is whatever object the table
			// held.
			return _Description_short;
		}
	}

	/// <summary>
	/// Holds the cached Name array once it is built, and the same sharing rule applies as for
	/// _Description_short.
	/// </summary>
	private JSONArray _Name;

	public JSONArray Name
	{
		get
		{
			if (_Name != null)
			{
				return _Name;
			}
			// Index 0 reads id72, index 17 reads id1024 and index 30 reads id11700. A caller
			// indexing past 30 goes beyond the 31 entries.
			_Name = new JSONArray();
			_Name.Add(Language.listId["id72"]);
			_Name.Add(Language.listId["id73"]);
			_Name.Add(Language.listId["id74"]);
			_Name.Add(Language.listId["id75"]);
			_Name.Add(Language.listId["id76"]);
			_Name.Add(Language.listId["id77"]);
			_Name.Add(Language.listId["id78"]);
			_Name.Add(Language.listId["id79"]);
			_Name.Add(Language.listId["id80"]);
			_Name.Add(Language.listId["id81"]);
			_Name.Add(Language.listId["id82"]);
			_Name.Add(Language.listId["id83"]);
			_Name.Add(Language.listId["id84"]);
			_Name.Add(Language.listId["id85"]);
			_Name.Add(Language.listId["id86"]);
			_Name.Add(Language.listId["id87"]);
			_Name.Add(Language.listId["id88"]);
			_Name.Add(Language.listId["id1024"]);
			_Name.Add(Language.listId["id1027"]);
			_Name.Add(Language.listId["id6146"]);
			_Name.Add(Language.listId["id6147"]);
			_Name.Add(Language.listId["id6148"]);
			_Name.Add(Language.listId["id6149"]);
			_Name.Add(Language.listId["id6150"]);
			_Name.Add(Language.listId["id6151"]);
			_Name.Add(Language.listId["id11685"]);
			_Name.Add(Language.listId["id11688"]);
			_Name.Add(Language.listId["id11691"]);
			_Name.Add(Language.listId["id11694"]);
			_Name.Add(Language.listId["id11697"]);
			_Name.Add(Language.listId["id11700"]);
			return _Name;
		}
	}

	/// <summary>
	/// Cached Description_full array, built once and never rebuilt or cleared by this class.
	/// </summary>
	private JSONArray _Description_full;

	public JSONArray Description_full
	{
		get
		{
			if (_Description_full != null)
			{
				return _Description_full;
			}
			// Index 0 reads id165, index 17 reads id1028 and index 30 reads id11702, matching the
			// 31-entry length of the other two arrays.
			_Description_full = new JSONArray();
			_Description_full.Add(Language.listId["id165"]);
			_Description_full.Add(Language.listId["id166"]);
			_Description_full.Add(Language.listId["id167"]);
			_Description_full.Add(Language.listId["id168"]);
			_Description_full.Add(Language.listId["id169"]);
			_Description_full.Add(Language.listId["id170"]);
			_Description_full.Add(Language.listId["id171"]);
			_Description_full.Add(Language.listId["id172"]);
			_Description_full.Add(Language.listId["id173"]);
			_Description_full.Add(Language.listId["id174"]);
			_Description_full.Add(Language.listId["id175"]);
			_Description_full.Add(Language.listId["id176"]);
			_Description_full.Add(Language.listId["id177"]);
			_Description_full.Add(Language.listId["id178"]);
			_Description_full.Add(Language.listId["id179"]);
			_Description_full.Add(Language.listId["id180"]);
			_Description_full.Add(Language.listId["id181"]);
			_Description_full.Add(Language.listId["id1028"]);
			_Description_full.Add(Language.listId["id1029"]);
			_Description_full.Add(Language.listId["id6134"]);
			_Description_full.Add(Language.listId["id6135"]);
			_Description_full.Add(Language.listId["id6136"]);
			_Description_full.Add(Language.listId["id6137"]);
			_Description_full.Add(Language.listId["id6138"]);
			_Description_full.Add(Language.listId["id6139"]);
			_Description_full.Add(Language.listId["id11687"]);
			_Description_full.Add(Language.listId["id11690"]);
			_Description_full.Add(Language.listId["id11693"]);
			_Description_full.Add(Language.listId["id11696"]);
			_Description_full.Add(Language.listId["id11699"]);
			_Description_full.Add(Language.listId["id11702"]);
			return _Description_full;
		}
	}
}
