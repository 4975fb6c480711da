/// <summary>
/// Supplies localized text for a VIP bonuses screen. Five string properties read Language.listId
/// and cast the value to string on every access, while BonusList gathers 66 bonus descriptions into
/// one array the first time it is read. After that, the getter returns the cached array from
/// _BonusList, so all callers share one instance and later changes to Language.listId do not reach
/// it. The array order is fixed by the sequence of Add calls, and its keys do not form one
/// continuous run, so a position cannot be computed from a key number.
/// </summary>
public class XVip_Bonuses_Screen {
    /// <summary>
    /// Null until BonusList first runs; afterwards it holds the built array for the life of the
    /// instance, since nothing here resets it.
    /// </summary>
    private SimpleJson.JSONArray _BonusList;

    public string Activated
    {
        get
        {
            return (string)Language.listId["id2945"];
        }
    }

    public string Win_Name
    {
        get
        {
            return (string)Language.listId["id2943"];
        }
    }

    public string Level
    {
        get
        {
            return (string)Language.listId["id2944"];
        }
    }

    public string NotEnoughVipPoints
    {
        get
        {
            return (string)Language.listId["id2946"];
        }
    }

    public string CurrentLevel
    {
        get
        {
            return (string)Language.listId["id2947"];
        }
    }

    /// <summary>
    /// Entry positions by block: 0 to 27 are id3421 to id3448, 28 and 29 are id657 and id658, 30 is
    /// id1710, 31 and 32 are id11369 and id11370, and 33 to 53 are id11407 to id11427. Then 54 is
    /// id11432, 55 to 63 are id11467 to id11475, and 64 and 65 are id11482 and id11483.
    /// </summary>
    public SimpleJson.JSONArray BonusList
    {
        get
        {
            // A non-null field means the array is already built and is returned unchanged, without
            // reading the table again.
            if (_BonusList != null)
            {
                return _BonusList;
            }

            // The field is set before the entries are added, so a lookup that throws partway
            // leaves a partly filled array that later reads return as is.
            _BonusList = new SimpleJson.JSONArray();
            // Values are added as Language.listId returns them, without the string cast the other
            // properties apply.
            _BonusList.Add(Language.listId["id3421"]);
            _BonusList.Add(Language.listId["id3422"]);
            _BonusList.Add(Language.listId["id3423"]);
            _BonusList.Add(Language.listId["id3424"]);
            _BonusList.Add(Language.listId["id3425"]);
            _BonusList.Add(Language.listId["id3426"]);
            _BonusList.Add(Language.listId["id3427"]);
            _BonusList.Add(Language.listId["id3428"]);
            _BonusList.Add(Language.listId["id3429"]);
            _BonusList.Add(Language.listId["id3430"]);
            _BonusList.Add(Language.listId["id3431"]);
            _BonusList.Add(Language.listId["id3432"]);
            _BonusList.Add(Language.listId["id3433"]);
            _BonusList.Add(Language.listId["id3434"]);
            _BonusList.Add(Language.listId["id3435"]);
            _BonusList.Add(Language.listId["id3436"]);
            _BonusList.Add(Language.listId["id3437"]);
            _BonusList.Add(Language.listId["id3438"]);
            _BonusList.Add(Language.listId["id3439"]);
            _BonusList.Add(Language.listId["id3440"]);
            _BonusList.Add(Language.listId["id3441"]);
            _BonusList.Add(Language.listId["id3442"]);
            _BonusList.Add(Language.listId["id3443"]);
            _BonusList.Add(Language.listId["id3444"]);
            _BonusList.Add(Language.listId["id3445"]);
            _BonusList.Add(Language.listId["id3446"]);
            _BonusList.Add(Language.listId["id3447"]);
            _BonusList.Add(Language.listId["id3448"]);
            // The run of consecutive keys breaks here. This entry is index 28 because the 28 keys
            // from id3421 to id3448 come first.
            _BonusList.Add(Language.listId["id657"]);
            _BonusList.Add(Language.listId["id658"]);
            _BonusList.Add(Language.listId["id1710"]);
            _BonusList.Add(Language.listId["id11369"]);
            _BonusList.Add(Language.listId["id11370"]);
            _BonusList.Add(Language.listId["id11407"]);
            _BonusList.Add(Language.listId["id11408"]);
            _BonusList.Add(Language.listId["id11409"]);
            _BonusList.Add(Language.listId["id11410"]);
            _BonusList.Add(Language.listId["id11411"]);
            _BonusList.Add(Language.listId["id11412"]);
            _BonusList.Add(Language.listId["id11413"]);
            _BonusList.Add(Language.listId["id11414"]);
            _BonusList.Add(Language.listId["id11415"]);
            _BonusList.Add(Language.listId["id11416"]);
            _BonusList.Add(Language.listId["id11417"]);
            _BonusList.Add(Language.listId["id11418"]);
            _BonusList.Add(Language.listId["id11419"]);
            _BonusList.Add(Language.listId["id11420"]);
            _BonusList.Add(Language.listId["id11421"]);
            _BonusList.Add(Language.listId["id11422"]);
            _BonusList.Add(Language.listId["id11423"]);
            _BonusList.Add(Language.listId["id11424"]);
            _BonusList.Add(Language.listId["id11425"]);
            _BonusList.Add(Language.listId["id11426"]);
            _BonusList.Add(Language.listId["id11427"]);
            // Keys id11428 to id11431 are not used. This entry is index 54, right after the 21-key
            // run that ends with id11427 at index 53.
            _BonusList.Add(Language.listId["id11432"]);
            _BonusList.Add(Language.listId["id11467"]);
            _BonusList.Add(Language.listId["id11468"]);
            _BonusList.Add(Language.listId["id11469"]);
            _BonusList.Add(Language.listId["id11470"]);
            _BonusList.Add(Language.listId["id11471"]);
            _BonusList.Add(Language.listId["id11472"]);
            _BonusList.Add(Language.listId["id11473"]);
            _BonusList.Add(Language.listId["id11474"]);
            _BonusList.Add(Language.listId["id11475"]);
            _BonusList.Add(Language.listId["id11482"]);
            // This is the last entry, index 65, so the built array holds 66 items.
            _BonusList.Add(Language.listId["id11483"]);

            // This returns the instance just stored in _BonusList, the one every later read gets
            // through the early return.
            return _BonusList;
        }
    }
}
