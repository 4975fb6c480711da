/*
 * Shows a fixed heading in the kingdom-war location panel; the constructor stores the given text
 * in Title, the property the prefab binds to.
 */
using System;
using EZData;
using UnityEngine;

public class WorldKingdomsBattleBlockTitle : DynamicControl
{
    private readonly Property<string> _privateTitleProperty = new Property<string>();

    public WorldKingdomsBattleBlockTitle(string text)
    : base("World/KingdomsBattle/WorldKingdomsBattleBlockTitle")
    {
        Title = text;
    }

    public Property<String> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public String Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }
}
