/*
 * Scroll row for one watchtower bonus tier that covers levels _minLevel to _maxLevel, with
 * bindable properties for its texts and state. It reads the watchtower level in the user's current
 * city when created and again on every building or queue change. From that level it marks itself
 * as passed, current or not yet reached.
 */
using System.Collections.Generic;
using EZData;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class SentinelBuildingInfoTile : DynamicControl
{
    /// <summary>
    /// Inclusive level bounds; equal bounds make a tile that covers a single level.
    /// </summary>
    private readonly int _minLevel;
    private readonly int _maxLevel;

    /// <summary>
    /// Each Property field is the binding target behind a plain get/set wrapper of the same name.
    /// </summary>
    private readonly Property<bool> _privateEnabledProperty = new Property<bool>();
    public Property<bool> EnabledProperty
    {
        get { return _privateEnabledProperty; }
    }
    public bool Enabled
    {
        get { return EnabledProperty.GetValue(); }
        set { EnabledProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateSelectedProperty = new Property<bool>();
    public Property<bool> SelectedProperty
    {
        get { return _privateSelectedProperty; }
    }
    public bool Selected
    {
        get { return SelectedProperty.GetValue(); }
        set { SelectedProperty.SetValue(value); }
    }

    private readonly Property<string> _privateBonusTextProperty = new Property<string>();
    public Property<string> BonusTextProperty
    {
        get { return _privateBonusTextProperty; }
    }
    public string BonusText
    {
        get { return BonusTextProperty.GetValue(); }
        set { BonusTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateLevelTextProperty = new Property<string>();
    public Property<string> LevelTextProperty
    {
        get { return _privateLevelTextProperty; }
    }
    public string LevelText
    {
        get { return LevelTextProperty.GetValue(); }
        set { LevelTextProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateInfoLayerVisibleProperty = new Property<bool>();
    public Property<bool> InfoLayerVisibleProperty
    {
        get { return _privateInfoLayerVisibleProperty; }
    }
    public bool InfoLayerVisible
    {
        get { return InfoLayerVisibleProperty.GetValue(); }
        set { InfoLayerVisibleProperty.SetValue(value); }
    }

    public SentinelBuildingInfoTile(string bonus, string level, int minLevel, int maxLevel)
        : base("SentinelBuildingInfo/SentinelInfoTile")
    {
        _minLevel = minLevel;
        _maxLevel = maxLevel;
        BonusText = bonus;
        LevelText = level;
        UpdateItem();
        // Removed in Clean; a tile that is never cleaned keeps recomputing on building changes.
        CoreBase.Game.BuildingManager.Changed += BuildingChanged;
        CoreBase.Game.BuildingManager.QueueChanged += BuildingChanged;
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.BuildingManager.Changed -= BuildingChanged;
        CoreBase.Game.BuildingManager.QueueChanged -= BuildingChanged;
    }

    /// <summary>
    /// The arguments are ignored, and any change triggers a full recompute.
    /// </summary>
    private void BuildingChanged(UpdateTypes v1, int v2, List<string> v3)
    {
        UpdateItem();
    }

    /// <summary>
    /// At level 4, for example, the 1–2 tile is enabled but not selected, the 3–4 tile is enabled
    /// and selected, and the 5–6 tile is disabled. InfoLayerVisible follows Enabled, so only
    /// reached tiers show the info layer.
    /// </summary>
    private void UpdateItem()
    {
        // Uses the user's CurrentCityId, so it follows whichever city is open rather than a city
        // tied to the panel.
        var building = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.Watchtower, CoreBase.Game.User.CurrentCityId);

        if (building.Level > _maxLevel)
        {
            Enabled = true;
            Selected = false;
        }
        else if (_minLevel <= building.Level && building.Level <= _maxLevel)
        {
            Enabled = true;
            Selected = true;
        }
        else
        {
            Enabled = false;
            Selected = false;
        }

        InfoLayerVisible = Enabled;
    }
}
