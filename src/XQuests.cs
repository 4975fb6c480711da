using SimpleJson;

/// <summary>
/// Texts of language.json for Quests.
/// An array holds one text per id of its table; the ids of its texts run on from the first.
/// </summary>
public class XQuests
{
    private JSONArray _QuestsName;
    public JSONArray QuestsName
    {
        get
        {
            if (_QuestsName != null) return _QuestsName;

            _QuestsName = Texts(21000, 1000);
            return _QuestsName;
        }
    }

    private JSONArray _Screen_QuestsName;
    public JSONArray Screen_QuestsName
    {
        get
        {
            if (_Screen_QuestsName != null) return _Screen_QuestsName;

            _Screen_QuestsName = Texts(25000, 1000);
            return _Screen_QuestsName;
        }
    }

    private JSONArray _Quests_Description;
    public JSONArray Quests_Description
    {
        get
        {
            if (_Quests_Description != null) return _Quests_Description;

            _Quests_Description = Texts(22000, 1000);
            return _Quests_Description;
        }
    }

    public string TemporaryText_AllQuestsMade
    {
        get { return (string) Language.listId["id24500"]; }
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
