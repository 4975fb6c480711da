/*
 * Shown for an occupied location: on creation it plays the "busy_place" sound and sets the
 * occupied-location text, the close button goes back, and the height follows the wrapped text.
 */
using System;
using EZData;
using UnityEngine;

public class WorldKingdomsNotMyPhantomBlock : DynamicControl
{
    private readonly Property<string> _privateTextProperty = new Property<string>();

    public WorldKingdomsNotMyPhantomBlock()
    : base("World/KingdomsBattle/WorldKingdomsNotMyPhantomBlock")
    {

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

    public void CloseBtnClick()
    {
        PanelManager.Back();
    }

    /// <summary>
    /// Uses the height of the "Text" child, truncated to an int, as messageHeight for the base
    /// size.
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

    protected override void CreateControls()
    {
        base.CreateControls();

        SoundManager.Instance.PlaySoundByName("busy_place");
        Text = Language.KingdomsWar.LocationOccupiedCaption_Text;
    }

}
