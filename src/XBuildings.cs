/*
 * Provides three lists of localized building texts (names, short descriptions and full
 * descriptions) as JSONArrays. Each list is built on its first read by adding 21 values from
 * Language.listId in a fixed order. It is then kept in a private field and returned as the same
 * instance on later reads. Each list's index order is set purely by its sequence of Add calls.
 */
using SimpleJson;

public class XBuildings
{
	/// <summary>
	/// Null until Description_short is first read; afterwards it holds the cached 21-entry array.
	/// </summary>
	private JSONArray _Description_short;

	private JSONArray _Name;

	private JSONArray _Description_full;

	public JSONArray Description_short
	{
		get
		{
			// After the first build, later reads skip every lookup, so the list keeps the texts
			// that were current at that moment.
			if (_Description_short != null)
			{
				return _Description_short;
			}
			// Indices 0–17 come from the consecutive keys id874–id891, index 18 from id2262, 19
			// from id6261 and 20 from id8210. Inserting an entry at another position would shift
			// every later index.
			_Description_short = new JSONArray();
			_Description_short.Add(Language.listId["id874"]);
			_Description_short.Add(Language.listId["id875"]);
			_Description_short.Add(Language.listId["id876"]);
			_Description_short.Add(Language.listId["id877"]);
			_Description_short.Add(Language.listId["id878"]);
			_Description_short.Add(Language.listId["id879"]);
			_Description_short.Add(Language.listId["id880"]);
			_Description_short.Add(Language.listId["id881"]);
			_Description_short.Add(Language.listId["id882"]);
			_Description_short.Add(Language.listId["id883"]);
			_Description_short.Add(Language.listId["id884"]);
			_Description_short.Add(Language.listId["id885"]);
			_Description_short.Add(Language.listId["id886"]);
			_Description_short.Add(Language.listId["id887"]);
			_Description_short.Add(Language.listId["id888"]);
			_Description_short.Add(Language.listId["id889"]);
			_Description_short.Add(Language.listId["id890"]);
			_Description_short.Add(Language.listId["id891"]);
			_Description_short.Add(Language.listId["id2262"]);
			_Description_short.Add(Language.listId["id6261"]);
			_Description_short.Add(Language.listId["id8210"]);
			return _Description_short;
		}
	}

	public JSONArray Name
	{
		get
		{
			if (_Name != null)
			{
				return _Name;
			}
			// Same layout as Description_short: indices 0–17 come from id54–id71, then id2242,
			// id6223 and id8211 fill 18, 19 and 20, so Name also has 21 entries.
			_Name = new JSONArray();
			_Name.Add(Language.listId["id54"]);
			_Name.Add(Language.listId["id55"]);
			_Name.Add(Language.listId["id56"]);
			_Name.Add(Language.listId["id57"]);
			_Name.Add(Language.listId["id58"]);
			_Name.Add(Language.listId["id59"]);
			_Name.Add(Language.listId["id60"]);
			_Name.Add(Language.listId["id61"]);
			_Name.Add(Language.listId["id62"]);
			_Name.Add(Language.listId["id63"]);
			_Name.Add(Language.listId["id64"]);
			_Name.Add(Language.listId["id65"]);
			_Name.Add(Language.listId["id66"]);
			_Name.Add(Language.listId["id67"]);
			_Name.Add(Language.listId["id68"]);
			_Name.Add(Language.listId["id69"]);
			_Name.Add(Language.listId["id70"]);
			_Name.Add(Language.listId["id71"]);
			_Name.Add(Language.listId["id2242"]);
			_Name.Add(Language.listId["id6223"]);
			_Name.Add(Language.listId["id8211"]);
			return _Name;
		}
	}

	public JSONArray Description_full
	{
		get
		{
			if (_Description_full != null)
			{
				return _Description_full;
			}
			// Indices 0–17 come from id482–id499, then id2261, id6262 and id8209. With 21 entries,
			// every index valid in Name and Description_short is valid here too.
			_Description_full = new JSONArray();
			_Description_full.Add(Language.listId["id482"]);
			_Description_full.Add(Language.listId["id483"]);
			_Description_full.Add(Language.listId["id484"]);
			_Description_full.Add(Language.listId["id485"]);
			_Description_full.Add(Language.listId["id486"]);
			_Description_full.Add(Language.listId["id487"]);
			_Description_full.Add(Language.listId["id488"]);
			_Description_full.Add(Language.listId["id489"]);
			_Description_full.Add(Language.listId["id490"]);
			_Description_full.Add(Language.listId["id491"]);
			_Description_full.Add(Language.listId["id492"]);
			_Description_full.Add(Language.listId["id493"]);
			_Description_full.Add(Language.listId["id494"]);
			_Description_full.Add(Language.listId["id495"]);
			_Description_full.Add(Language.listId["id496"]);
			_Description_full.Add(Language.listId["id497"]);
			_Description_full.Add(Language.listId["id498"]);
			_Description_full.Add(Language.listId["id499"]);
			_Description_full.Add(Language.listId["id2261"]);
			_Description_full.Add(Language.listId["id6262"]);
			_Description_full.Add(Language.listId["id8209"]);
			return _Description_full;
		}
	}
}
