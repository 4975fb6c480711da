/*
 * Tells which kingdom a visiting town's phantom came from, and sizes the block to the height of
 * the title text.
 */
using System;
using EZData;
using UnityEngine;

public class WorldKingdomsUserKingdomBlock : DynamicControl
{
    private readonly Property<string> _privateTitleProperty = new Property<string>();

    /// <summary>
    /// data.Point.Z is used as the kingdom id to look up the name in KingdomsById, which the title
    /// then names.
    /// </summary>
    public WorldKingdomsUserKingdomBlock(CityPhantomData data)
    : base("World/KingdomsBattle/WorldKingdomsUserKingdomBlock")
    {
        Title = string.Format(Language.KingdomsWar.ArrivedFromKingdomPlayerScreen, CoreBase.Game.KingdomManager.KingdomsById[data.Point.Z].Name);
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

    /// <summary>
    /// Measures the "Title" child rather than "Text", because this block shows its message there.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            Transform t = Instance.transform.Find("Title");
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
            int h = (int)b.size.y;

            _preferableSizeController.SetParameter("messageHeight", h);

            return base.PreferableSize;
        }
    }
}
