/*
 * Filter header for the location search. It shows bindable titles and values for building type,
 * level, search radius and result count, and passes user actions to listeners through four events.
 * CreateControls fills the localized titles, starts the count at 0, computes the radius from the
 * Watchtower and subscribes to building changes so the radius follows upgrades; Clean removes that
 * subscription. SelectLevel and SelectLocation update the shown text before raising their change
 * events, so listeners already see the new text.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;

public class SentinelSearchFilterBlock : DynamicControl
{
    private readonly EZData.Property<string> _privateTypeTitleTextProperty = new EZData.Property<string>();
    public EZData.Property<string> TypeTitleTextProperty {
        get
        {
            return _privateTypeTitleTextProperty;
        }
    }
    public string TypeTitleText
    {
        get
        {
            return TypeTitleTextProperty.GetValue();
        }
        set
        {
            TypeTitleTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateLevelTitleTextProperty = new EZData.Property<string>();
    public EZData.Property<string> LevelTitleTextProperty {
        get
        {
            return _privateLevelTitleTextProperty;
        }
    }
    public string LevelTitleText
    {
        get
        {
            return LevelTitleTextProperty.GetValue();
        }
        set
        {
            LevelTitleTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateTypeTextProperty = new EZData.Property<string>();
    public EZData.Property<string> TypeTextProperty {
        get
        {
            return _privateTypeTextProperty;
        }
    }
    public string TypeText
    {
        get
        {
            return TypeTextProperty.GetValue();
        }
        set
        {
            TypeTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateLevelTextProperty = new EZData.Property<string>();
    public EZData.Property<string> LevelTextProperty {
        get
        {
            return _privateLevelTextProperty;
        }
    }
    public string LevelText
    {
        get
        {
            return LevelTextProperty.GetValue();
        }
        set
        {
            LevelTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateRadiusTextProperty = new EZData.Property<string>();
    public EZData.Property<string> RadiusTextProperty {
        get
        {
            return _privateRadiusTextProperty;
        }
    }
    public string RadiusText
    {
        get
        {
            return RadiusTextProperty.GetValue();
        }
        set
        {
            RadiusTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateRadiusTitleTextProperty = new EZData.Property<string>();
    public EZData.Property<string> RadiusTitleTextProperty {
        get
        {
            return _privateRadiusTitleTextProperty;
        }
    }
    public string RadiusTitleText
    {
        get
        {
            return RadiusTitleTextProperty.GetValue();
        }
        set
        {
            RadiusTitleTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateResultTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ResultTextProperty {
        get
        {
            return _privateResultTextProperty;
        }
    }
    public string ResultText
    {
        get
        {
            return ResultTextProperty.GetValue();
        }
        set
        {
            ResultTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateResultTitleTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ResultTitleTextProperty {
        get
        {
            return _privateResultTitleTextProperty;
        }
    }
    public string ResultTitleText
    {
        get
        {
            return ResultTitleTextProperty.GetValue();
        }
        set
        {
            ResultTitleTextProperty.SetValue(value);
        }
    }

    /// <summary>
    /// The change events are raised by SelectLocation and SelectLevel with the chosen model; the
    /// click events are raised by LevelClick and LocationClick with no data.
    /// </summary>
    public event ParameterHandler<LocationTypesModel> ChangeLocationsEvent;
    public event ParameterHandler<LocationLevelsModel> ChangeLevelsEvent;
    public event EmptyHandler LevelClickEvent;
    public event EmptyHandler LocationClickEvent;
    public SentinelSearchFilterBlock():base("BuildingsPanel/Sentinel/SearchTab/Filter/SentinelSearchFilter")
    { }

    protected override void CreateControls()
    {
        base.CreateControls();
        TypeTitleText = Language.WatchTower_Dialog.BuildingType;
        LevelTitleText = Language.WatchTower_Dialog.BuildingLevel;
        RadiusTitleText = Language.WatchTower_Dialog.RadiusSearch;
        ResultTitleText = Language.WatchTower_Dialog.Found;
        // Nothing in this class updates the count after this.
        ResultText = "0";

        UpdateRadiusText();
        // Must stay paired with the removal in Clean, or the manager keeps calling this block
        // after it is cleaned.
        CoreBase.Game.BuildingManager.Changed += BuildingChangedHandler;
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.BuildingManager.Changed -= BuildingChangedHandler;
    }

    /// <summary>
    /// The arguments are ignored: any building change recomputes the radius text.
    /// </summary>
    private void BuildingChangedHandler(UpdateTypes v1, int v2, List<string> v3)
    {
        UpdateRadiusText();
    }

    /// <summary>
    /// Watchtower level 0 gives radius 0 without reading the level table. Any other level reads the
    /// SearchRadius stored under that level, e.g. level 5 reads Levels[5], and formats it into the
    /// League string.
    /// </summary>
    private void UpdateRadiusText()
    {
        var building = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.Watchtower);
        var level = building.Level;
        int radiusLeague = level > 0 ? building.Building.Levels[level].SearchRadius : 0;
        RadiusText = string.Format(Language.WatchTower_Dialog.League, radiusLeague);
    }

    /// <summary>
    /// Raises LevelClickEvent only when something is subscribed; otherwise the click is dropped.
    /// </summary>
    public void LevelClick() {
        if (LevelClickEvent != null) {
            LevelClickEvent();
        }
    }

    public void LocationClick() {
        if (LocationClickEvent != null) {
            LocationClickEvent();
        }
    }

    /// <summary>
    /// LevelText changes even with no subscribers, because it is set before the event is checked.
    /// </summary>
    public void SelectLevel(LocationLevelsModel model)
    {
        LevelText = model.Title;

        if (ChangeLevelsEvent != null) {
            ChangeLevelsEvent(model);
        }
    }

    /// <summary>
    /// Same order as SelectLevel: TypeText first, then ChangeLocationsEvent.
    /// </summary>
    public void SelectLocation(LocationTypesModel model)
    {
        TypeText = model.Title;

        if (ChangeLocationsEvent != null) {
            ChangeLocationsEvent(model);
        }
    }
}
