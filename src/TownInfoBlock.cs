/*
 * Shows the current city's name, castle level, coordinates and icon through EZData properties that
 * the prefab binds to. CreateControls fills the labels and values once. After that only the name
 * changes, through the server's CityNameChanged event, which the constructor subscribes to and
 * Clean unsubscribes from. The icon is checked again every frame, so it switches between the skin
 * preview and the level-based city icon as the skin starts or runs out. The click handlers open
 * the rename panel or the skin shop, or move the map to the city.
 */
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class TownInfoBlock : DynamicControl
{
    /// <summary>
    /// A null or empty prefab falls back to the castle TownInfoBlock prefab.
    /// </summary>
    public TownInfoBlock(string prefab = null)
        : base(!string.IsNullOrEmpty(prefab) ? prefab : "BuildingsPanel/Castle/TownInfoBlock")
    {
        // Clean removes this handler; a block that is never cleaned stays subscribed to the server
        // event.
        CoreBase.Server.City.CityNameChanged += CityNameChangedHandler;
    }

    /// <summary>
    /// Each EZData.Property below backs a plain get/set wrapper; setting the wrapper writes to the
    /// property that the view reads.
    /// </summary>
    private readonly EZData.Property<string> _privateChangeNameLabelProperty = new EZData.Property<string>();
    public EZData.Property<string> ChangeNameLabelProperty { get { return _privateChangeNameLabelProperty; } }
    public string ChangeNameLabel
    {
        get { return ChangeNameLabelProperty.GetValue(); }
        set { ChangeNameLabelProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateTownNameLabelProperty = new EZData.Property<string>();
    public EZData.Property<string> TownNameLabelProperty { get { return _privateTownNameLabelProperty; } }
    public string TownNameLabel
    {
        get { return TownNameLabelProperty.GetValue(); }
        set { TownNameLabelProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateTownNameProperty = new EZData.Property<string>();
    public EZData.Property<string> TownNameProperty { get { return _privateTownNameProperty; } }
    public string TownName
    {
        get { return TownNameProperty.GetValue(); }
        set { TownNameProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateTownLevelLabelProperty = new EZData.Property<string>();
    public EZData.Property<string> TownLevelLabelProperty { get { return _privateTownLevelLabelProperty; } }
    public string TownLevelLabel
    {
        get { return TownLevelLabelProperty.GetValue(); }
        set { TownLevelLabelProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateTownCoordsLabelProperty = new EZData.Property<string>();
    public EZData.Property<string> TownCoordsLabelProperty { get { return _privateTownCoordsLabelProperty; } }
    public string TownCoordsLabel
    {
        get { return TownCoordsLabelProperty.GetValue(); }
        set { TownCoordsLabelProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateTownLevelProperty = new EZData.Property<string>();
    public EZData.Property<string> TownLevelProperty { get { return _privateTownLevelProperty; } }
    public string TownLevel
    {
        get { return TownLevelProperty.GetValue(); }
        set { TownLevelProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateTownCoordsProperty = new EZData.Property<string>();
    public EZData.Property<string> TownCoordsProperty { get { return _privateTownCoordsProperty; } }
    public string TownCoords
    {
        get { return TownCoordsProperty.GetValue(); }
        set { TownCoordsProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateTownIconProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> TownIconProperty { get { return _privateTownIconProperty; } }
    public Texture2D TownIcon
    {
        get { return TownIconProperty.GetValue(); }
        set { TownIconProperty.SetValue(value); }
    }

    /// <summary>
    /// Uses the level-based city icon when there is no skin, no skin data, or RemainingTime below
    /// 0.5; otherwise it uses the skin's preview image.
    /// </summary>
    private void UpdateSkin() {
		if(CoreBase.Game.User.CurrentCity.BoostSkin==null || CoreBase.Game.User.CurrentCity.BoostSkin.Skin == null || CoreBase.Game.User.CurrentCity.BoostSkin.RemainingTime < .5) {
            SetImage(TownIconProperty, DataHelper.GetLocationIconPath(LocationType.City, CoreBase.Game.User.CurrentCity.Castle.Level), false);
		} else {
            SetImage(TownIconProperty, CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Preview, false);
		}
	}

    public override void Clean()
    {
        base.Clean();
        // Unsubscribes after base cleanup so that later name changes no longer write to this
        // block.
        CoreBase.Server.City.CityNameChanged -= CityNameChangedHandler;
    }

    public void GotoLocation()
    {
        CoreBase.Game.KingdomManager.NavigateToLocation(CoreBase.Game.User.CurrentCity.Point);
    }

    void CityNameChangedHandler(int id, string name)
    {
        // Sets the displayed name from the name the event carries.
        TownName = name;
    }

    public void ChangeNameClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        PanelManager.Instance.OpenPanel(typeof(ChangeTownNamePanel), new PanelData(), -1f);
    }

	public void ChangeSkinClick() {
        SoundManager.Instance.PlaySoundByName("click_base");
        PanelManager.Instance.OpenPanel(typeof(CityBoostShopPanel), new PanelData(), -1f);	
	}

	/// <summary>
	/// Runs UpdateSkin every frame, so the icon follows the skin's remaining time without a
	/// separate event.
	/// </summary>
	protected override void FrameUpdate() {
		base.FrameUpdate();
		UpdateSkin();
	}

    /// <summary>
    /// Level and coordinates are captured here once and are not refreshed later; only TownName is
    /// updated by the rename event.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        TownNameLabel = Language.Stronghold_Dialog.City + ":";
        TownName = CoreBase.Game.User.CurrentCity.Name;
        TownLevelLabel = Language.Stronghold_Dialog.LevelOfStronghold;
        TownLevel = CoreBase.Game.User.CurrentCity.Castle.Level.ToString();
        TownCoordsLabel = Language.Stronghold_Dialog.Coordinates;
        TownCoords = Helper.CoordToUIString(CoreBase.Game.User.CurrentCity.Point);
        ChangeNameLabel = Language.Stronghold_Dialog.Connected_Win_Name_ChangeCityName;
		UpdateSkin();
    }
}
