/*
 * The resources' icons and titles, and the shop items of one type in display order.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

public static class ResourcesHalper
{
    /// <summary>City skins in the order the shop lists them: by sort id, then by id.</summary>
    public static readonly Comparison<DictionaryInfo.Item> CitySkinsComparison = (a, b) =>
    {
        // Example: sort ids 2 and 1 put the second first; equal sort ids 5 and 5 with ids 7 and 3
        // put id 3 first.
        int result = a.SortId.CompareTo(b.SortId);
        return result != 0 ? result : a.Id.CompareTo(b.Id);
    };

    public static string GetIcon(ResourceType type)
    {
        // Food gives "market/market_food": the enum name in lower case after a fixed prefix.
        return "market/market_" + type.ToString().ToLowerInvariant();
    }

    public static string GetTitleText(ResourceType type)
    {
        switch (type)
        {
            case ResourceType.Food:
                return Language.Common.Food;
            case ResourceType.Wood:
                return Language.Common.Wood;
            case ResourceType.Metal:
                return Language.Common.Metal;
            case ResourceType.Stone:
                return Language.Common.Stone;
            case ResourceType.Silver:
                return Language.Common.Silver;
            // Other types fall back to the raw enum name, without localization.
            default:
                return type.ToString();
        }
    }

    public static List<DictionaryInfo.Item> GetResourceItems(ItemType type, Comparison<DictionaryInfo.Item> comparison)
    {
        var items = new List<DictionaryInfo.Item>();
        // Scans every dictionary item; before sorting, the list keeps the dictionary's enumeration
        // order, which a null comparison leaves as is.
        foreach (var pair in CoreBase.Game.Dictionary.Items)
        {
            if (pair.Value.Type == type)
                items.Add(pair.Value);
        }
        if (comparison != null)
            items.Sort(comparison);
        // A new list is built on each call.
        return items;
    }
}
