/*
 * Base for barrack unit description panels, driven by keys in Data. It looks up the unit for
 * "unitId", lets subclasses set its image and details, marks it locked when upgrade requirements
 * are listed, and shows its full description. For the player's own units it also shows how many
 * they have. CreateControls sets the display flags, then runs UnitsUpdated once. PressStart and
 * PressEnd toggle the click effect flag.
 */
using EZData;

public abstract class UnitDescriptionBlock : DescriptionBlock
{
    private readonly Property<string> _labelProperty = new Property<string>();
    private readonly Property<string> _additionalInfoCaptionProperty = new Property<string>();
    private readonly Property<string> _additionalInfoValueProperty = new Property<string>();
    private readonly Property<bool> _clickEffectEnableProperty = new Property<bool>();

    public Property<string> LabelProperty { get { return _labelProperty; } }

    public string Label
    {
        get { return LabelProperty.GetValue(); }
        set { LabelProperty.SetValue(value); }
    }

    public Property<string> AdditionalInfoCaptionProperty { get { return _additionalInfoCaptionProperty; } }

    public string AdditionalInfoCaption
    {
        get { return AdditionalInfoCaptionProperty.GetValue(); }
        set { AdditionalInfoCaptionProperty.SetValue(value); }
    }

    public Property<string> AdditionalInfoValueProperty { get { return _additionalInfoValueProperty; } }

    public string AdditionalInfoValue
    {
        get { return AdditionalInfoValueProperty.GetValue(); }
        set { AdditionalInfoValueProperty.SetValue(value); }
    }

    public Property<bool> ClickEffectEnableProperty { get { return _clickEffectEnableProperty; } }
    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    protected UnitDescriptionBlock() : base("BuildingsPanel/Barrack/Unit/BarrackUnitDescription", false)
    {

    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsDecorVisible = false;
        IsUnit = true;
        IsBuilding = false;

        // The info area shows unless "onlyInfo" is set. UnitsUpdated later sets it again for any
        // unit it finds.
        AdditionalInfoVisibility = !Data.Get<bool>("onlyInfo");

        UnitsUpdated();
    }

    protected abstract void SetDescriptionImage(DictionaryInfo.Unit unit);
    protected virtual void SetUnitInfo(DictionaryInfo.Unit unit) { }

    public void OpenFullScreenImage()
    {
        if (Data.Contain("unitId") == false)
        {
            return;
        }

        Braredex.Vikings.Server.API.Dictionary.UnitId id = Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId");
        PanelManager.OpenFullScreenImagePanel(Data.CityId, id);
    }

    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    protected override void UnitsUpdated()
    {
        base.UnitsUpdated();

        // Without a usable unitId, or with a unit missing from the dictionary, the method returns
        // and leaves earlier values in place.
        if (Data.Contain("unitId") == false)
        {
            return;
        }

        Braredex.Vikings.Server.API.Dictionary.UnitId unitTypeId = Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId");

        if (unitTypeId == Braredex.Vikings.Server.API.Dictionary.UnitId.Unknown)
        {
            return;
        }

        DictionaryInfo.Unit unit;

        if (!CoreBase.Game.Dictionary.Units.TryGetValue(unitTypeId, out unit))
        {
            return;
        }

        SetDescriptionImage(unit);
        SetUnitInfo(unit);

        // Requirements are checked against the user's current city, not Data.CityId.
        DictionaryInfo.Condition condition = DataHelper.GetUpgradeProblems(CoreBase.Game.User.CurrentCityId, unit);
        IsLock = condition.Requirements.Count > 0;

        // Ids outside the localized list keep the existing description.
        if ((int)unitTypeId < Language.Units.Description_full.Count && (int)unitTypeId >= 0)
        {
            Description = (string)Language.Units.Description_full[(int)unitTypeId];
        }

        if (Data.Get<bool>("isMyUnit") == false)
        {
            AdditionalInfoVisibility = false;
            return;
        }

        AdditionalInfoVisibility = true;

        int count = 0;

        // A "unitCount" of -1 means no count was given. During a dismissal the passed count is
        // ignored too: "unitCount" 5 shows 5, but the same 5 while dismissing falls back to the
        // city's unit count, or 0 if the city has none.
        if (Data.Get<int>("unitCount") != -1 && !Data.Get<bool>("isDismissal"))
        {
            count = Data.Get<int>("unitCount");
        }
        else
        {
            Data.UnitData myUnit = DataHelper.GetUnitById(unitTypeId, Data.CityId);
            count = myUnit != null ? myUnit.Count : 0;
        }

        // For barracks, units outside the city are added: 10 at home plus 4 away shows 14.
        if (Data.Get<bool>("isBarrack"))
        {
            count += DataHelper.GetOutOfCityUnitCount(unitTypeId, Data.CityId);
        }

        AdditionalInfoCaption = Language.Items_Store_Dialog.PlayerHas;
        AdditionalInfoValue = Helper.FormatNumberWithSeparator(count, 0);
    }
}
