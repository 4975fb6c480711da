/*
 * Shows the fixed message that jarls in an enemy kingdom cannot be attacked if they have no clan,
 * and sizes the block to the height of the wrapped text.
 */
using System;
using EZData;
using UnityEngine;

public class WorldKingdomsBattleCantUserAttackBlock : DynamicControl
{
    private readonly Property<string> _privateTextProperty = new Property<string>();

    public WorldKingdomsBattleCantUserAttackBlock()
    : base("World/KingdomsBattle/WorldKingdomsBattleCantUserAttackBlock")
    {
        Text = Language.KingdomsWar.YouCannotAttackJarlsInEnemyKingdomIfHeNoClan;
    }

    public Property<String> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public String Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    /// <summary>
    /// Measures the bounds of the "Text" child widget, truncates the height to an int and passes it
    /// to the size controller as messageHeight before the base size is computed, so the prefab
    /// instance must already exist.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            Transform t = Instance.transform.Find("Text");
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
            int h = (int)b.size.y;

            _preferableSizeController.SetParameter("messageHeight", h);

            return base.PreferableSize;
        }
    }
}
