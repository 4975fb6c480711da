/*
 * One row in a detail statistics list, always built from the same separator prefab. The row is
 * filled in one of three ways chosen by the surface code: an item caption with a value, a bare
 * caption, or a building caption with level and gain. CreateControls copies the constructor's
 * values into the bound properties. A marked row clears its value text and shows an unlock
 * checkbox, enabled only when the value differs from a formatted zero percent. PreferableSize
 * measures the Border child widget's height and pairs it with a fixed width.
 */
using EZData;
using UnityEngine;

public class DetailStatisticsBuildingSeparator : DynamicControl
{
    /// <summary>
    /// Surface codes for the constructor; any other value leaves all captions empty.
    /// </summary>
    public const int ITEM = 0, SEPARATOR = 1, BUILDING = 2;

    private readonly int _surface;
    private readonly string _caption;
    private readonly string _value;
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
    /// buildingLevel is read only for BUILDING rows; isMark turns on the checkbox branch in
    /// CreateControls.
    /// </summary>
    public DetailStatisticsBuildingSeparator(int surface, string caption, string value, string buildingLevel = "", bool isMark = false)
        : base("BuildingsPanel/Castle/DetailTownStatisticsBuildingItemSeparator")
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
            // Height comes from the UIWidget on ContentTransform, so this needs a live instance
            // with a Border child and a UIWidget on it; width is always 740.
            var height = ContentTransform.GetComponent<UIWidget>().height;
            return new Point(740, height);
        }
    }

    public override Transform ContentTransform
    {
        get
        {
            // Unity's bool conversion treats a missing or destroyed Instance as false, so this
            // yields null instead of calling Find on it.
            return Instance ? Instance.transform.Find("Border") : null;
        }
    }

    protected override void CreateControls()
    {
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

        // Unmarked rows keep exactly the texts set by the switch.
        if (!_isMark)
        {
            return;
        }

        // Marked rows show the checkbox instead of the value text, even on an ITEM surface.
        ItemValue = string.Empty;
        UnlockCheckBoxVisible = true;
        // Compares the raw value string with "+" followed by Helper.FormatPercent("0"): if that
        // yields "0%", a value of "+0%" disables the checkbox and any other text enables it.
        // Because the comparison is textual, the value must be formatted the same way to match.
        UnlockEnabled = _value != string.Format("+{0}", Helper.FormatPercent("0"));
    }
}
