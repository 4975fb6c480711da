using SimpleJson;

/// <summary>
/// Texts of language.json for Types_Of_System_Messages.
/// An array holds one text per id of its table; the ids of its texts run on from the first.
/// </summary>
public class XTypes_Of_System_Messages
{
    private JSONArray _Title;
    public JSONArray Title
    {
        get
        {
            if (_Title != null) return _Title;

            _Title = Texts(24100, 72);
            return _Title;
        }
    }

    private JSONArray _Message;
    public JSONArray Message
    {
        get
        {
            if (_Message != null) return _Message;

            _Message = Texts(24200, 72);
            return _Message;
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
