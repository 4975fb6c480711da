/// <summary>
/// Supplies the localized labels and messages for an item-details dialog. Every property is a
/// read-only getter that indexes Language.listId with one hard-coded key and returns that entry
/// directly, so the class holds no fields and each read repeats the lookup. Nothing links the
/// properties and no call order is required; the text a caller sees is whatever the table holds for
/// that key when the getter runs.
/// </summary>
public class XArmorsMoreDetailed_Dialog
{
    /// <summary>
    /// Members appear in no key order, so adding one only needs a new getter with its own key, and
    /// rearranging them changes nothing; no other member reads any of them.
    /// </summary>
    public string Boots
    {
        get
        {
            return ((Language.listId["id2487"]));
        }
    }

    public string Amulet
    {
        get
        {
            return ((Language.listId["id6077"]));
        }
    }

    public string Bonuses
    {
        get
        {
            return ((Language.listId["id2483"]));
        }
    }

    public string CreateForResources
    {
        get
        {
            return ((Language.listId["id1990"]));
        }
    }

    public string CostOfCreatingItem
    {
        get
        {
            return ((Language.listId["id1988"]));
        }
    }

    public string Characteristics
    {
        get
        {
            return ((Language.listId["id1986"]));
        }
    }

    public string CreatingItemInProgress
    {
        get
        {
            return ((Language.listId["id1992"]));
        }
    }

    public string CreateForGold
    {
        get
        {
            return ((Language.listId["id1991"]));
        }
    }

    public string Helmet
    {
        get
        {
            return ((Language.listId["id2485"]));
        }
    }

    public string QualityOfItem
    {
        get
        {
            return ((Language.listId["id2750"]));
        }
    }

    public string Type
    {
        get
        {
            return ((Language.listId["id2482"]));
        }
    }

    public string HeroNLevel
    {
        get
        {
            return ((Language.listId["id2484"]));
        }
    }

    public string Weapon
    {
        get
        {
            return ((Language.listId["id2488"]));
        }
    }

    /// <summary>
    /// Long name but the same mechanics: one key, one lookup, and no arguments are formatted into
    /// the text here.
    /// </summary>
    public string AfterDestructionItemYouWillBeRefundedPartiallyOfMaterials
    {
        get
        {
            return ((Language.listId["id1994"]));
        }
    }

    public string RequiredLvlOfHero
    {
        get
        {
            return ((Language.listId["id1985"]));
        }
    }

    public string Armor
    {
        get
        {
            return ((Language.listId["id2486"]));
        }
    }

    public string RequiredMaterials
    {
        get
        {
            return ((Language.listId["id1987"]));
        }
    }
}
