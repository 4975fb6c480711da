/*
 * Boost texts from Language.listId. Four arrays are built on first use from runs of consecutive
 * ids and then cached in their fields. Two single texts are read anew on each access.
 */
using SimpleJson;

/// <summary>
/// Texts of language.json for Boosts.
/// An array holds one text per id of its table; the ids of its texts run on from the first.
/// </summary>
public class XBoosts
{
    private JSONArray _BoostsName;
    public JSONArray BoostsName
    {
        get
        {
            // The null check keeps the first array built, so later reads cost nothing and the
            // array is not rebuilt.
            if (_BoostsName != null) return _BoostsName;

            // Ids 23000 to 23125, 126 entries.
            _BoostsName = Texts(23000, 126);
            return _BoostsName;
        }
    }

    private JSONArray _BoostsDescription;
    public JSONArray BoostsDescription
    {
        get
        {
            if (_BoostsDescription != null) return _BoostsDescription;

            _BoostsDescription = Texts(23200, 126);
            return _BoostsDescription;
        }
    }

    private JSONArray _ActiveBoostsDescription;
    public JSONArray ActiveBoostsDescription
    {
        get
        {
            if (_ActiveBoostsDescription != null) return _ActiveBoostsDescription;

            _ActiveBoostsDescription = Texts(23400, 126);
            return _ActiveBoostsDescription;
        }
    }

    private JSONArray _ActiveBoostsCitySkins;
    public JSONArray ActiveBoostsCitySkins
    {
        get
        {
            if (_ActiveBoostsCitySkins != null) return _ActiveBoostsCitySkins;

            // Only 20 entries, ids 23600 to 23619.
            _ActiveBoostsCitySkins = Texts(23600, 20);
            return _ActiveBoostsCitySkins;
        }
    }

    public string YouHaveActiveBoostOfThisCategory
    {
        get { return (string) Language.listId["id24501"]; }
    }

    public string YouSureYouWantToActivateNewBoost
    {
        get { return (string) Language.listId["id24502"]; }
    }

    private static JSONArray Texts(int firstId, int count)
    {
        JSONArray texts = new JSONArray();
        // Index i holds the text of id firstId + i, so Texts(23000, 126) puts the text of id23005
        // at index 5.
        for (int i = 0; i < count; i++)
        {
            texts.Add(Language.listId["id" + (firstId + i)]);
        }
        return texts;
    }
}
