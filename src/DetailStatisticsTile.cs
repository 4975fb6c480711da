/*
 * Abstract base for detail statistics rows that chooses its prefab from the surface code: ITEM
 * loads the item prefab, SEPARATOR the separator prefab, and any other code the building prefab.
 * CreateControls copies the stored captions and value into the EZData properties for that surface.
 * A marked row hides the value text and shows an unlock checkbox that is enabled only for a value
 * other than the formatted zero percent. The value field is protected, so subclasses can change
 * it, but only changes made before CreateControls reach the bound properties.
 */
using EZData;
using UnityEngine;

public abstract class DetailStatisticsTile : DynamicControl
{
    public const int ITEM = 0, SEPARATOR = 1, BUILDING = 2;

    /// <summary>
    /// Copied into the bound properties only in CreateControls, so later assignments do not show on
    /// screen.
    /// </summary>
    protected string _value;
    private readonly int _surface;
    private readonly string _caption;
    private readonly string _buildingLevel;

    protected Scroll _scroll;

    private bool _isMark;

    private readonly EZData.Property<string> _privateItemCaptionProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateItemValueProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateBuildingCaptionProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateGainCaptionProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateLevelCaptionProperty = new EZData.Property<string>();

    private readonly EZData.Property<bool> _privateUnlockCheckBoxVisibleProperty = new EZData.Property<bool>();

    private readonly EZData.Property<bool> _privateUnlockEnabledProperty = new EZData.Property<bool>();

    /// <summary>
    /// The prefab path is resolved in the base call, so surface 2, or any code other than 0 and 1,
    /// loads DetailTownStatisticsBuildingItem.
    /// </summary>
    public DetailStatisticsTile(int surface, string caption, string value, string buildingLevel = "", bool isMark = false, bool isRed = false)
        : base("BuildingsPanel/Castle/" + (surface == ITEM ? "DetailTownStatisticsItem" : surface == SEPARATOR ? "DetailTownStatisticsItemSepatator" : "DetailTownStatisticsBuildingItem"))
    {
        _surface = surface;
        _caption = caption;
        _value = value;
        _buildingLevel = buildingLevel;
        _isMark = isMark;
    }

    public Property<string> ItemCaptionProperty
    {
        get
        {
            return _privateItemCaptionProperty;
        }
    }

    public string ItemCaption
    {
        get
        {
            return ItemCaptionProperty.GetValue();
        }

        set
        {
            ItemCaptionProperty.SetValue(value);
        }
    }

    public Property<string> ItemValueProperty
    {
        get
        {
            return _privateItemValueProperty;
        }
    }

    public string ItemValue
    {
        get
        {
            return ItemValueProperty.GetValue();
        }

        set
        {
            ItemValueProperty.SetValue(value);
        }
    }

    public Property<string> BuildingCaptionProperty
    {
        get
        {
            return _privateBuildingCaptionProperty;
        }
    }

    public string BuildingCaption
    {
        get
        {
            return BuildingCaptionProperty.GetValue();
        }

        set
        {
            BuildingCaptionProperty.SetValue(value);
        }
    }

    public Property<string> GainCaptionProperty
    {
        get
        {
            return _privateGainCaptionProperty;
        }
    }

    public string GainCaption
    {
        get
        {
            return GainCaptionProperty.GetValue();
        }

        set
        {
            GainCaptionProperty.SetValue(value);
        }
    }

    public Property<string> LevelCaptionProperty
    {
        get
        {
            return _privateLevelCaptionProperty;
        }
    }

    public string LevelCaption
    {
        get
        {
            return LevelCaptionProperty.GetValue();
        }

        set
        {
            LevelCaptionProperty.SetValue(value);
        }
    }

    public Property<bool> UnlockCheckBoxVisibleProperty
    {
        get
        {
            return _privateUnlockCheckBoxVisibleProperty;
        }
    }

    public bool UnlockCheckBoxVisible
    {
        get
        {
            return UnlockCheckBoxVisibleProperty.GetValue();
        }

        set
        {
            UnlockCheckBoxVisibleProperty.SetValue(value);
        }
    }

    public Property<bool> UnlockEnabledProperty
    {
        get
        {
            return _privateUnlockEnabledProperty;
        }
    }

    public bool UnlockEnabled
    {
        get
        {
            return UnlockEnabledProperty.GetValue();
        }

        set
        {
            UnlockEnabledProperty.SetValue(value);
        }
    }

    public override Point PreferableSize
    {
        get
        {
            // Height is read from the UIWidget on ContentTransform, which this class takes from
            // DynamicControl, paired with a fixed width of 740.
            var height = ContentTransform.GetComponent<UIWidget>().height;
            return new Point(740, height);
        }
    }

    protected override void CreateControls()
    {
        // An unknown surface code leaves every caption empty while the building prefab is shown.
        switch (_surface)
        {
            case ITEM:
                ItemCaption = _caption;
                ItemValue = _value;
                break;
            case SEPARATOR:
                ItemCaption = _caption;
                ItemValue = string.Empty;
                break;
            case BUILDING:
                BuildingCaption = _caption;
                LevelCaption = _buildingLevel;
                GainCaption = _value;
                break;
        }

        if (!_isMark)
        {
            return;
        }

        // Marked rows replace the value text with the checkbox, whatever the surface.
        ItemValue = string.Empty;
        UnlockCheckBoxVisible = true;
        // With Helper.FormatPercent("0") giving "0%", a value of "+0%" leaves the checkbox
        // disabled, while "+5%" enables it; the match is on exact text.
        UnlockEnabled = _value != string.Format("+{0}", Helper.FormatPercent("0"));
    }
}
