/*
 * Exposes two strings, each looked up in Language.listId by fixed key on every access.
 */
using UnityEngine;

public class XPalaceWarrior_BuyHeroExperience_Screen
{
    public string PlayerHas
    {
        get { return (string)Language.listId["id2646"]; }
    }

    public string Win_Name
    {
        get { return (string)Language.listId["id2645"]; }
    }
}
