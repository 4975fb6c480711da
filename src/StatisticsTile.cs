/*
 * Clickable tile for one statistics item within a category. The constructor fixes the category and
 * item type. CreateControls fills the title and icon from lookup tables keyed by the item type.
 * Click plays a sound and raises Clicked with both types, so a listener knows which details to
 * show. PressStart and PressEnd toggle a bound flag for the pressed look, while Count and
 * CountColor are left for subclasses or callers to fill. Every shown value goes through an EZData
 * property, so the prefab widgets follow changes.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class StatisticsTile : DynamicControl
{
    private readonly EZData.Property<string> _privateImageProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateTitleLabelProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateCountProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateCountColorProperty = new EZData.Property<string>();

    /// <summary>
    /// Bound flag that PressStart sets true and PressEnd sets false; nothing else here changes it.
    /// </summary>
    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();

    public StatisticsTile(StatisticCategoryType type, StatisticsItemType itemType)
        : base("BuildingsPanel/Castle/TownStatisticsItem")
    {
        ItemType = itemType;
        Type = type;
    }

    /// <summary>
    /// Raised by Click with the tile's category first and item type second.
    /// </summary>
    public event Parameter2Handler<StatisticCategoryType, StatisticsItemType> Clicked;

    public Property<string> ImageProperty
    {
        get
        {
            return _privateImageProperty;
        }
    }

    public string Image
    {
        get
        {
            return ImageProperty.GetValue();
        }

        set
        {
            ImageProperty.SetValue(value);
        }
    }

    public Property<string> TitleLabelProperty
    {
        get
        {
            return _privateTitleLabelProperty;
        }
    }

    public string TitleLabel
    {
        get
        {
            return TitleLabelProperty.GetValue();
        }

        set
        {
            TitleLabelProperty.SetValue(value);
        }
    }

    public Property<string> CountProperty
    {
        get
        {
            return _privateCountProperty;
        }
    }

    public string Count
    {
        get
        {
            return CountProperty.GetValue();
        }

        set
        {
            CountProperty.SetValue(value);
        }
    }

    public Property<string> CountColorProperty
    {
        get
        {
            return _privateCountColorProperty;
        }
    }

    public string CountColor
    {
        get
        {
            return CountColorProperty.GetValue();
        }

        set
        {
            CountColorProperty.SetValue(value);
        }
    }

    public Property<bool> ClickEffectEnableProperty
    {
        get
        {
            return _privateClickEffectEnableProperty;
        }
    }

    public bool ClickEffectEnable
    {
        get
        {
            return ClickEffectEnableProperty.GetValue();
        }

        set
        {
            ClickEffectEnableProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Category and item type are fixed at construction and are exactly what Clicked reports.
    /// </summary>
    public StatisticCategoryType Type
    {
        get;
        private set;
    }

    public StatisticsItemType ItemType
    {
        get;
        private set;
    }

    public void Click()
    {
        // The sound plays even when no listener is attached.
        SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
        // An event with no subscribers is null, so invoking it without this check would throw.
        if (null != Clicked)
        {
            Clicked(Type, ItemType);
        }
    }

    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Both lookups depend only on ItemType, which the constructor set, so they run once here.
        TitleLabel = GetTitleText();
        Image = GetIcon();
    }

    /// <summary>
    /// Maps the item type to a sprite name; any type not listed returns an empty string, leaving
    /// the tile without an icon name.
    /// </summary>
    private string GetIcon()
    {
        switch (ItemType)
        {
            case StatisticsItemType.Food:
                return "icon_17_food_production";
            case StatisticsItemType.Metal:
                return "icon_20_metal_production";
            case StatisticsItemType.Silver:
                return "icon_21_silver_production";
            case StatisticsItemType.Stone:
                return "icon_19_stone_production";
            case StatisticsItemType.Wood:
                return "icon_18_wood_production";
            case StatisticsItemType.Common:
                return "icon_50_obshie";
            case StatisticsItemType.Attack:
                return "icon_25_atack";
            case StatisticsItemType.Defence:
                return "icon_12_defence_city_bonus";
            case StatisticsItemType.Spy:
                return "icon_55_spy";
            case StatisticsItemType.Reinforce:
                return "icon_06_max_number_of_reinforcements";
            case StatisticsItemType.Hero:
                return "icon_59_hero";
            case StatisticsItemType.Buildings:
                return "icon_60_zdania";
            case StatisticsItemType.Research:
                return "icon_46_znania";
            case StatisticsItemType.Power:
                return "icon_02_power";
            case StatisticsItemType.ResourcesHelp:
                return "icon_61_help_resources";
            case StatisticsItemType.GrabResources:
                return "icon_63_nagrableno";
        }

        return string.Empty;
    }

    /// <summary>
    /// Localized title per item type; resource types, Attack and Reinforce use shared strings, the
    /// rest use dialog-specific tables, and unlisted types give an empty title.
    /// </summary>
    private string GetTitleText()
    {
        switch (ItemType)
        {
            case StatisticsItemType.Food:
                return Language.Common.Food;
            case StatisticsItemType.Silver:
                return Language.Common.Silver;
            case StatisticsItemType.Wood:
                return Language.Common.Wood;
            case StatisticsItemType.Stone:
                return Language.Common.Stone;
            case StatisticsItemType.Metal:
                return Language.Common.Metal;
            case StatisticsItemType.Common:
                return Language.Stronghold_Dialog.Miscellaneous;
            case StatisticsItemType.Attack:
                return Language.Common.Attack;
            case StatisticsItemType.Defence:
                return Language.Stronghold_Dialog.Defense;
            case StatisticsItemType.Spy:
                return Language.Stronghold_Dialog.Espionage;
            case StatisticsItemType.Reinforce:
                return Language.Common.Reinforcement;
            case StatisticsItemType.Hero:
                return Language.Stronghold_Dialog.Hero;
            case StatisticsItemType.Buildings:
                return Language.Stronghold_Dialog.Buildings;
            case StatisticsItemType.Research:
                return Language.Stronghold_Dialog.Researches;
            case StatisticsItemType.Power:
                return Language.Stronghold_Dialog.Power;
            case StatisticsItemType.ResourcesHelp:
                return Language.Stronghold_Dialog.HelpWithResources;
            case StatisticsItemType.GrabResources:
                return Language.Stronghold_Statistics_Looted_Screen.Win_Name;
        }

        return string.Empty;
    }

    /// <summary>
    /// Walks every entry of the current city's Buildings dictionary and counts those whose building
    /// type matches; a city with no buildings gives 0.
    /// </summary>
    private int GetBuildingsCount(DictionaryInfo.BuildingType buildingType)
    {
        var count = 0;
        foreach (var building in CoreBase.Game.User.CurrentCity.Buildings)
        {
            if (building.Value.Building.Type == buildingType)
            {
                count++;
            }
        }

        return count;
    }
}
