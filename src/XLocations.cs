using SimpleJson;

/// <summary>
/// Texts of language.json for Locations.
/// An array holds one text per id of its table; the ids of its texts run on from the first.
/// </summary>
public class XLocations
{
    private JSONArray _Name;
    public JSONArray Name
    {
        get
        {
            if (_Name != null) return _Name;

            _Name = Texts(23700, 108);
            return _Name;
        }
    }

    private JSONArray _Description;
    public JSONArray Description
    {
        get
        {
            if (_Description != null) return _Description;

            _Description = Texts(23900, 108);
            return _Description;
        }
    }

    private static JSONArray Texts(int firstId, int count)
    {
        JSONArray texts = new JSONArray();
        for (int i = 0; i < count; i++)
        {
            texts.Add(Language.listId["id" + (firstId + i)]);
        }
        return texts;
    }
}
