using SimpleJson;

/// <summary>
/// Texts of language.json for Armors.
/// An array holds one text per id of its table; the ids of its texts run on from the first.
/// </summary>
public class XArmors
{
    private JSONArray _Armors_Name;
    public JSONArray Armors_Name
    {
        get
        {
            if (_Armors_Name != null) return _Armors_Name;

            _Armors_Name = Texts(20000, 200);
            return _Armors_Name;
        }
    }

    private JSONArray _Armors_Description;
    public JSONArray Armors_Description
    {
        get
        {
            if (_Armors_Description != null) return _Armors_Description;

            _Armors_Description = Texts(20200, 200);
            return _Armors_Description;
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
