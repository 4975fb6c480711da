/*
 * Offers to take the map to the user's town: the go-to button navigates there, the close button
 * goes back, and the block sizes itself to the message text.
 */
using System;
using EZData;
using UnityEngine;

public class WorldKingdomsGoHomeBlock : DynamicControl
{
    private readonly Property<string> _privateTextProperty = new Property<string>();

    public WorldKingdomsGoHomeBlock()
    : base("World/KingdomsBattle/WorldKingdomsGoHomeBlock")
    {
        Text = Language.KingdomsWar.YouWantToGoCoordinatesYourTownsEcho;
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
    /// If the current city has a phantom, the map goes to the phantom's point; otherwise it goes to
    /// the city's own point.
    /// </summary>
    public void GoToBtnClick()
    {
        var townPoint = CoreBase.Game.User.CurrentCity.CityPhantom != null
            ? CoreBase.Game.User.CurrentCity.CityPhantom.Point
            : CoreBase.Game.User.CurrentCity.Point;

        SoundManager.Instance.PlaySoundByName("click_base");
        CoreBase.Game.KingdomManager.NavigateToLocation(townPoint, false);
    }

    public void CloseBtnClick()
    {
        PanelManager.Back();
    }

    /// <summary>
    /// Measures the "Text" child and passes the truncated height as messageHeight for the base
    /// size.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            Transform textTransform = Instance.transform.Find("Text");
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(textTransform);
            int textHeight = (int)bounds.size.y;

            _preferableSizeController.SetParameter("messageHeight", textHeight);

            return base.PreferableSize;
        }
    }
}
