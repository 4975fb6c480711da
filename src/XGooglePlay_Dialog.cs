/// <summary>
/// Supplies the localized text for a Google Play connection dialog. Eleven string properties each
/// read Language.listId by a fixed key and cast the value to string on every access.
/// Achievements_Name builds a list of 101 achievement names once and then keeps returning that same
/// list. The only state is the _Achievements_Name field, which starts null and is filled on the
/// first read. No call order is required, but a change to Language.listId after that first read
/// shows up in the string properties and not in the cached list.
/// </summary>
public class XGooglePlay_Dialog {
    /// <summary>
    /// Cache behind Achievements_Name. It is null until that getter first runs and then holds the
    /// same array for the life of this instance, since nothing in this class sets it back to null.
    /// </summary>
    private SimpleJson.JSONArray _Achievements_Name;

    /// <summary>
    /// This is a fresh lookup with no caching, like every string property here; the (string) cast
    /// expects the table to hold a string under this key.
    /// </summary>
    public string PlayerGotAchievment
    {
        get
        {
            return (string)Language.listId["id7529"];
        }
    }

    public string PlayerNoConnectedToGP_Text
    {
        get
        {
            return (string)Language.listId["id7534"];
        }
    }

    /// <summary>
    /// The properties are not declared in key order: most dialog keys fall between id7528 and
    /// id7537, and this one is id7536, so search by key rather than by position.
    /// </summary>
    public string ErrorConnection_Text
    {
        get
        {
            return (string)Language.listId["id7536"];
        }
    }

    public string WinName
    {
        get
        {
            return (string)Language.listId["id7528"];
        }
    }

    public string MenuNameIcon
    {
        get
        {
            return (string)Language.listId["id7537"];
        }
    }

    public string ConnectBtn
    {
        get
        {
            return (string)Language.listId["id7531"];
        }
    }

    public string PlayerConnectToGP_Text
    {
        get
        {
            return (string)Language.listId["id7535"];
        }
    }

    public string ConnectionStatus
    {
        get
        {
            return (string)Language.listId["id7533"];
        }
    }

    public string ConnectToGP_Text
    {
        get
        {
            return (string)Language.listId["id7530"];
        }
    }

    /// <summary>
    /// This is the only string property whose key, id7704, lies outside the id7528 to id7537 range
    /// used by the other ten.
    /// </summary>
    public string IfYouDisconnectGPSYouNotBeAbleToShareYourAchievementsWithFriends
    {
        get
        {
            return (string)Language.listId["id7704"];
        }
    }

    public string NoConnectionStatus
    {
        get
        {
            return (string)Language.listId["id7532"];
        }
    }

    /// <summary>
    /// Builds the list on the first read and returns the cached instance afterwards, so every
    /// caller shares one array and a change made through one reference is seen by all later
    /// readers. Entries are added as Language.listId returns them, without the string cast the
    /// other properties use. Position i holds key id(7591 + i): index 0 is id7591, index 10 is
    /// id7601, and the last index, 100, is id7691, giving 101 entries.
    /// </summary>
    public SimpleJson.JSONArray Achievements_Name
    {
        get
        {
            // Null means the list has not been built yet. Once it is built, it is returned as is,
            // even if Language.listId has changed since.
            if (_Achievements_Name != null)
            {
                return _Achievements_Name;
            }

            // The field is assigned before any entry is added, so if a lookup below throws, the
            // next read finds a non-null, partly filled array and returns it without rebuilding.
            _Achievements_Name = new SimpleJson.JSONArray();
            // Keys run consecutively from id7591 to id7691, one Add per key. Keeping this order
            // keeps each index tied to the same key.
            _Achievements_Name.Add(Language.listId["id7591"]);
            _Achievements_Name.Add(Language.listId["id7592"]);
            _Achievements_Name.Add(Language.listId["id7593"]);
            _Achievements_Name.Add(Language.listId["id7594"]);
            _Achievements_Name.Add(Language.listId["id7595"]);
            _Achievements_Name.Add(Language.listId["id7596"]);
            _Achievements_Name.Add(Language.listId["id7597"]);
            _Achievements_Name.Add(Language.listId["id7598"]);
            _Achievements_Name.Add(Language.listId["id7599"]);
            _Achievements_Name.Add(Language.listId["id7600"]);
            _Achievements_Name.Add(Language.listId["id7601"]);
            _Achievements_Name.Add(Language.listId["id7602"]);
            _Achievements_Name.Add(Language.listId["id7603"]);
            _Achievements_Name.Add(Language.listId["id7604"]);
            _Achievements_Name.Add(Language.listId["id7605"]);
            _Achievements_Name.Add(Language.listId["id7606"]);
            _Achievements_Name.Add(Language.listId["id7607"]);
            _Achievements_Name.Add(Language.listId["id7608"]);
            _Achievements_Name.Add(Language.listId["id7609"]);
            _Achievements_Name.Add(Language.listId["id7610"]);
            _Achievements_Name.Add(Language.listId["id7611"]);
            _Achievements_Name.Add(Language.listId["id7612"]);
            _Achievements_Name.Add(Language.listId["id7613"]);
            _Achievements_Name.Add(Language.listId["id7614"]);
            _Achievements_Name.Add(Language.listId["id7615"]);
            _Achievements_Name.Add(Language.listId["id7616"]);
            _Achievements_Name.Add(Language.listId["id7617"]);
            _Achievements_Name.Add(Language.listId["id7618"]);
            _Achievements_Name.Add(Language.listId["id7619"]);
            _Achievements_Name.Add(Language.listId["id7620"]);
            _Achievements_Name.Add(Language.listId["id7621"]);
            _Achievements_Name.Add(Language.listId["id7622"]);
            _Achievements_Name.Add(Language.listId["id7623"]);
            _Achievements_Name.Add(Language.listId["id7624"]);
            _Achievements_Name.Add(Language.listId["id7625"]);
            _Achievements_Name.Add(Language.listId["id7626"]);
            _Achievements_Name.Add(Language.listId["id7627"]);
            _Achievements_Name.Add(Language.listId["id7628"]);
            _Achievements_Name.Add(Language.listId["id7629"]);
            _Achievements_Name.Add(Language.listId["id7630"]);
            _Achievements_Name.Add(Language.listId["id7631"]);
            _Achievements_Name.Add(Language.listId["id7632"]);
            _Achievements_Name.Add(Language.listId["id7633"]);
            _Achievements_Name.Add(Language.listId["id7634"]);
            _Achievements_Name.Add(Language.listId["id7635"]);
            _Achievements_Name.Add(Language.listId["id7636"]);
            _Achievements_Name.Add(Language.listId["id7637"]);
            _Achievements_Name.Add(Language.listId["id7638"]);
            _Achievements_Name.Add(Language.listId["id7639"]);
            _Achievements_Name.Add(Language.listId["id7640"]);
            // This entry is index 48 (7639 - 7591). Inserting or removing an Add anywhere above
            // shifts the index of every later entry.
            _Achievements_Name.Add(Language.listId["id7641"]);
            _Achievements_Name.Add(Language.listId["id7642"]);
            _Achievements_Name.Add(Language.listId["id7643"]);
            _Achievements_Name.Add(Language.listId["id7644"]);
            _Achievements_Name.Add(Language.listId["id7645"]);
            _Achievements_Name.Add(Language.listId["id7646"]);
            _Achievements_Name.Add(Language.listId["id7647"]);
            _Achievements_Name.Add(Language.listId["id7648"]);
            _Achievements_Name.Add(Language.listId["id7649"]);
            _Achievements_Name.Add(Language.listId["id7650"]);
            _Achievements_Name.Add(Language.listId["id7651"]);
            _Achievements_Name.Add(Language.listId["id7652"]);
            _Achievements_Name.Add(Language.listId["id7653"]);
            _Achievements_Name.Add(Language.listId["id7654"]);
            _Achievements_Name.Add(Language.listId["id7655"]);
            _Achievements_Name.Add(Language.listId["id7656"]);
            _Achievements_Name.Add(Language.listId["id7657"]);
            _Achievements_Name.Add(Language.listId["id7658"]);
            _Achievements_Name.Add(Language.listId["id7659"]);
            _Achievements_Name.Add(Language.listId["id7660"]);
            _Achievements_Name.Add(Language.listId["id7661"]);
            _Achievements_Name.Add(Language.listId["id7662"]);
            _Achievements_Name.Add(Language.listId["id7663"]);
            _Achievements_Name.Add(Language.listId["id7664"]);
            _Achievements_Name.Add(Language.listId["id7665"]);
            _Achievements_Name.Add(Language.listId["id7666"]);
            _Achievements_Name.Add(Language.listId["id7667"]);
            _Achievements_Name.Add(Language.listId["id7668"]);
            _Achievements_Name.Add(Language.listId["id7669"]);
            _Achievements_Name.Add(Language.listId["id7670"]);
            _Achievements_Name.Add(Language.listId["id7671"]);
            _Achievements_Name.Add(Language.listId["id7672"]);
            _Achievements_Name.Add(Language.listId["id7673"]);
            _Achievements_Name.Add(Language.listId["id7674"]);
            _Achievements_Name.Add(Language.listId["id7675"]);
            _Achievements_Name.Add(Language.listId["id7676"]);
            _Achievements_Name.Add(Language.listId["id7677"]);
            _Achievements_Name.Add(Language.listId["id7678"]);
            _Achievements_Name.Add(Language.listId["id7679"]);
            _Achievements_Name.Add(Language.listId["id7680"]);
            _Achievements_Name.Add(Language.listId["id7681"]);
            _Achievements_Name.Add(Language.listId["id7682"]);
            _Achievements_Name.Add(Language.listId["id7683"]);
            _Achievements_Name.Add(Language.listId["id7684"]);
            _Achievements_Name.Add(Language.listId["id7685"]);
            _Achievements_Name.Add(Language.listId["id7686"]);
            _Achievements_Name.Add(Language.listId["id7687"]);
            _Achievements_Name.Add(Language.listId["id7688"]);
            _Achievements_Name.Add(Language.listId["id7689"]);
            _Achievements_Name.Add(Language.listId["id7690"]);
            // This is the last entry, index 100, so the array holds 101 items once built.
            _Achievements_Name.Add(Language.listId["id7691"]);

            // This is the same instance stored in the field above, so later reads return it
            // through the early exit.
            return _Achievements_Name;
        }
    }
}
