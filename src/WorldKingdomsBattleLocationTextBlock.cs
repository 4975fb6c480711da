/*
 * Shows a location note given to the constructor, plays the "ostov" sound when created, and sizes
 * itself to the height of the wrapped text.
 */
using System;
using EZData;
using UnityEngine;

public class WorldKingdomsBattleLocationTextBlock : DynamicControl
{
    private readonly Property<string> _privateTextProperty = new Property<string>();

    public WorldKingdomsBattleLocationTextBlock(string text)
    : base("World/KingdomsBattle/WorldKingdomsBattleLocationTextBlock")
    {
        Text = text;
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
    /// Measures the bounds of the "Text" child and passes the truncated height as messageHeight
    /// before the base computes the size.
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

    /// <summary>
    /// The sound plays each time the controls are built, after the base has created them.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();

        SoundManager.Instance.PlaySoundByName("ostov");
    }

}
