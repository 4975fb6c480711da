/*
 * Drives the world-map button. A click either centres the kingdoms map on the player's current
 * city or switches the GUI to the kingdoms location. Press events toggle a bound click effect, and
 * UpdateVisibility hides the button in the city view and until the game has started.
 */
using EZData;

public class MapButton : Control
{
	#region Properties
    private readonly Property<bool> _privateMapClickEffectEnableProperty = new Property<bool>();
    public Property<bool> MapClickEffectEnableProperty { get { return this._privateMapClickEffectEnableProperty; } }
    public bool MapClickEffectEnable
    {
        get { return MapClickEffectEnableProperty.GetValue(); }
        set { MapClickEffectEnableProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateMapButtonVisibleProperty = new Property<bool>();
    public Property<bool> MapButtonVisibleProperty { get { return this._privateMapButtonVisibleProperty; } }
    public bool MapButtonVisible
    {
        get { return MapButtonVisibleProperty.GetValue(); }
        set { MapButtonVisibleProperty.SetValue(value); }
    }

	#endregion

	/// <summary>
	/// Ignored while a panel is opening. When the kingdoms view is already current, it moves to the
	/// current city's point instead of changing location.
	/// </summary>
	public void Click()
	{
		if (PanelManager.Instance.IsPanelOpening)
			return;
		if (ViewSwitcher.Instance.CurrentViewType == GUILocationType.Kingdoms)
		{
			KingdomView_v2.ShowLocation(CoreBase.Game.User.CurrentCity.Point);
		}
		else
		{
			CoreBase.GuiManager.ChangeLocation(GUILocationType.Kingdoms);
		}
	}

	public void OnPressStart()
	{
		MapClickEffectEnable = true;
	}

	public void OnPressEnd()
	{
		MapClickEffectEnable = false;
	}

    public void UpdateVisibility()
    {
        MapButtonVisible = ViewSwitcher.Instance.CurrentView != ViewSwitcher.Instance.CityView && CoreBase.Game.IsStarted;
    }
}
