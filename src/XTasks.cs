using SimpleJson;

/// <summary>
/// Texts of language.json for Tasks.
/// An array holds one text per id of its table; the ids of its texts run on from the first.
/// </summary>
public class XTasks
{
    private JSONArray _Title;
    public JSONArray Title
    {
        get
        {
            if (_Title != null) return _Title;

            _Title = Texts(24300, 200);
            return _Title;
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
