/// <summary>
/// Holds the localized strings for a store dialog: window and linked-window titles, tab captions
/// and store messages. Each getter returns Language.listId at a fixed key on every read, with no
/// caching, fields or dependencies between members.
/// </summary>
public class XItems_Store_Dialog
{
    public string Tab_Military
    {
        get
        {
            return ((Language.listId["id869"]));
        }
    }

    public string WindowName
    {
        get
        {
            return ((Language.listId["id863"]));
        }
    }

    /// <summary>
    /// PlayerHas2 and PlayerHas read separate keys, so the two can yield different texts; nothing
    /// here combines them or inserts a value into either.
    /// </summary>
    public string PlayerHas2
    {
        get
        {
            return ((Language.listId["id6390"]));
        }
    }

    /// <summary>
    /// The two Connected_Win_Name_ properties are independent lookups; choosing which one to show
    /// is left to the caller.
    /// </summary>
    public string Connected_Win_Name_SecondConstructor
    {
        get
        {
            return ((Language.listId["id1845"]));
        }
    }

    public string PlayerHas
    {
        get
        {
            return ((Language.listId["id945"]));
        }
    }

    public string Tab_Resource
    {
        get
        {
            return ((Language.listId["id867"]));
        }
    }

    public string Connected_Win_Name_Prophet
    {
        get
        {
            return ((Language.listId["id1846"]));
        }
    }

    public string Tab_Bonus
    {
        get
        {
            return ((Language.listId["id866"]));
        }
    }

    public string Tab_ItemsStore
    {
        get
        {
            return ((Language.listId["id864"]));
        }
    }

    public string YouDontHaveItemsOfThisCategory
    {
        get
        {
            return ((Language.listId["id659"]));
        }
    }

    public string Tab_Treasure
    {
        get
        {
            return ((Language.listId["id870"]));
        }
    }

    public string YouCantUseFromStore
    {
        get
        {
            return ((Language.listId["id921"]));
        }
    }

    /// <summary>
    /// Tab captions are spread across the class; member order has no effect on any lookup.
    /// </summary>
    public string Tab_MyItems
    {
        get
        {
            return ((Language.listId["id865"]));
        }
    }

    public string Tab_Boost
    {
        get
        {
            return ((Language.listId["id868"]));
        }
    }
}
