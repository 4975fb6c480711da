/*
 * Builds the body of a bulk item dialog. It reads a mode, an item id and a callback from Data,
 * then fills the bindable text, visibility and icon properties. It also sets up a slider whose
 * upper bound comes from CalcMaxItemsNumber. CreateControls runs the whole setup once, and the
 * slider is handed UpdatePrice, which recomputes the total cost and the effect text from the
 * selected count. The three button handlers pass a UseItemData to the stored callback and close
 * the parent panel; the buying handlers first check that the total cost fits the player's money.
 * Nothing beyond the button texts and mode is set up when the item lookup yields null.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MassiveApplyContent : DynamicControl
{
    /// <summary>
    /// Its Value stays null until UpdateSlider creates a SliderContext, so UpdatePrice and the
    /// button handlers depend on UpdateSlider having run first.
    /// </summary>
    public readonly VariableContext<SliderContext> SliderEzVariableContext = new VariableContext<SliderContext>();

    /// <summary>
    /// Icon choices for the effect row. The enum is cast to int for ItemActionIcon, so the
    /// declaration order fixes the numbers the view receives, and reordering changes which icon
    /// shows.
    /// </summary>
    private enum ItemIcon
    {
        None,
        Exp,
        Time,
        Food,
        Wood,
        Stone,
        Iron,
        Silver,
        Energy,
        Vip,
    };

    /// <summary>
    /// Set once in CreateControls; it decides which buttons and rows show and how the maximum count
    /// is derived.
    /// </summary>
    private MassiveActionConst.Mode _mode;

    /// <summary>
    /// Upper bound for the slider, recomputed on every UpdateSlider call as the lower of the stock
    /// or money bound and the usefulness limit.
    /// </summary>
    private int _maxItemsNumber;

    /// <summary>
    /// Dictionary entry for the item being applied. When the lookup gives null, CreateControls
    /// stops after the button texts, mode and callback.
    /// </summary>
    private DictionaryInfo.Item _item;
    private bool _isUpdateByInput = false;
    private bool _isUpdateBySlider = false;
    private bool _isUpdateByButtons = false;
    /// <summary>
    /// Callback from Data that performs the actual purchase or use. Every handler checks it for
    /// null, and the panel still closes when it is missing.
    /// </summary>
    private UnityAction<BaseItem.UseItemData> _massiveAction;

    public MassiveApplyContent()
        : base("MassiveApplyContent")
    {
    }

    /// <summary>
    /// Item types whose effect row is hidden in Use and BuyAndUse modes; CreateControls then
    /// shortens the widget.
    /// </summary>
    private static readonly List<ItemType> ItemTypesWithHiddenAction = new List<ItemType>()
    {
        ItemType.HeroBonusLevel,
        ItemType.HeroBonusSkillPoints,
        ItemType.BoostTeleport,
        ItemType.BoostRandomTeleport
    };

    private readonly Property<string> _privateUseButtonTextProperty = new Property<string>();
    public Property<string> UseButtonTextProperty
    {
        get { return _privateUseButtonTextProperty; }
    }

    public string UseButtonText
    {
        get
        {
            return UseButtonTextProperty.GetValue();
        }
        set
        {
            UseButtonTextProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateBuyButtonTextProperty = new Property<string>();
    public Property<string> BuyButtonTextProperty
    {
        get { return _privateBuyButtonTextProperty; }
    }

    public string BuyButtonText
    {
        get
        {
            return BuyButtonTextProperty.GetValue();
        }
        set
        {
            BuyButtonTextProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateBuyAndUseButtonTextProperty = new Property<string>();
    public Property<string> BuyAndUseButtonTextProperty
    {
        get { return _privateBuyAndUseButtonTextProperty; }
    }

    public string BuyAndUseButtonText
    {
        get
        {
            return BuyAndUseButtonTextProperty.GetValue();
        }
        set
        {
            BuyAndUseButtonTextProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateCancelButtonTextProperty = new Property<string>();
    public Property<string> CancelButtonTextProperty
    {
        get { return _privateCancelButtonTextProperty; }
    }

    public string CancelButtonText
    {
        get
        {
            return CancelButtonTextProperty.GetValue();
        }
        set
        {
            CancelButtonTextProperty.SetValue(value);
        }
    }

    private readonly Property<bool> _privateUseButtonVisibleProperty = new Property<bool>();
    public Property<bool> UseButtonVisibleProperty
    {
        get { return _privateUseButtonVisibleProperty; }
    }

    public bool UseButtonVisible
    {
        get
        {
            return UseButtonVisibleProperty.GetValue();
        }
        set
        {
            UseButtonVisibleProperty.SetValue(value);
        }
    }

    private readonly Property<bool> _privateBuyButtonVisibleProperty = new Property<bool>();
    public Property<bool> BuyButtonVisibleProperty
    {
        get { return _privateBuyButtonVisibleProperty; }
    }

    public bool BuyButtonVisible
    {
        get
        {
            return BuyButtonVisibleProperty.GetValue();
        }
        set
        {
            BuyButtonVisibleProperty.SetValue(value);
        }
    }

    private readonly Property<bool> _privateBuyAndUseButtonVisibleProperty = new Property<bool>();
    public Property<bool> BuyAndUseButtonVisibleProperty
    {
        get { return _privateBuyAndUseButtonVisibleProperty; }
    }

    public bool BuyAndUseButtonVisible
    {
        get
        {
            return BuyAndUseButtonVisibleProperty.GetValue();
        }
        set
        {
            BuyAndUseButtonVisibleProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateSectionTitleProperty = new Property<string>();
    public Property<string> SectionTitleProperty
    {
        get { return _privateSectionTitleProperty; }
    }

    public string SectionTitle
    {
        get
        {
            return SectionTitleProperty.GetValue();
        }
        set
        {
            SectionTitleProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateCountLabelProperty = new Property<string>();
    public Property<string> CountLabelProperty
    {
        get { return _privateCountLabelProperty; }
    }

    public string CountLabel
    {
        get
        {
            return CountLabelProperty.GetValue();
        }
        set
        {
            CountLabelProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateItemCostValueProperty = new Property<string>();
    public Property<string> ItemCostValueProperty
    {
        get { return _privateItemCostValueProperty; }
    }

    public string ItemCostValue
    {
        get
        {
            return ItemCostValueProperty.GetValue();
        }
        set
        {
            ItemCostValueProperty.SetValue(value);
        }
    }

    private readonly Property<bool> _privateItemActionVisibleProperty = new Property<bool>();
    public Property<bool> ItemActionVisibleProperty
    {
        get { return _privateItemActionVisibleProperty; }
    }

    public bool ItemActionVisible
    {
        get
        {
            return ItemActionVisibleProperty.GetValue();
        }
        set
        {
            ItemActionVisibleProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateItemActionValueProperty = new Property<string>();
    public Property<string> ItemActionValueProperty
    {
        get { return _privateItemActionValueProperty; }
    }

    public string ItemActionValue
    {
        get
        {
            return ItemActionValueProperty.GetValue();
        }
        set
        {
            ItemActionValueProperty.SetValue(value);
        }
    }

    private readonly Property<int> _privateItemActionIconProperty = new Property<int>();
    public Property<int> ItemActionIconProperty
    {
        get { return _privateItemActionIconProperty; }
    }

    public int ItemActionIcon
    {
        get
        {
            return ItemActionIconProperty.GetValue();
        }
        set
        {
            ItemActionIconProperty.SetValue(value);
        }
    }

    private readonly Property<bool> _privateItemCostVisibleProperty = new Property<bool>();
    public Property<bool> ItemCostVisibleProperty
    {
        get { return _privateItemCostVisibleProperty; }
    }

    public bool ItemCostVisible
    {
        get
        {
            return ItemCostVisibleProperty.GetValue();
        }
        set
        {
            ItemCostVisibleProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateItemActionLabelProperty = new Property<string>();
    public Property<string> ItemActionLabelProperty
    {
        get { return _privateItemActionLabelProperty; }
    }

    public string ItemActionLabel
    {
        get
        {
            return ItemActionLabelProperty.GetValue();
        }
        set
        {
            ItemActionLabelProperty.SetValue(value);
        }
    }

    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    public Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    public Texture2D Image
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

    private readonly Property<string> _privateTitleProperty = new Property<string>();
    public Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public string Title
    {
        get
        {
            return TitleProperty.GetValue();
        }
        set
        {
            TitleProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    public string Description
    {
        get
        {
            return DescriptionProperty.GetValue();
        }
        set
        {
            DescriptionProperty.SetValue(value);
        }
    }

    public SliderContext Slider
    {
        get
        {
            return SliderEzVariableContext.Value;
        }
        set
        {
            SliderEzVariableContext.Value = value;
        }
    }

    /// <summary>
    /// Wraps text in NGUI color markup. For example, Colorise("Axe", "fee3a0") gives
    /// "[fee3a0]Axe[-]", and the text is white when no color is given.
    /// </summary>
    private string Colorise(string text, string color = "ffffff")
    {
        return string.Format("[{0}]{1}[-]", color, text);
    }

    /// <summary>
    /// Order matters here. The mode switch sets ItemActionVisible and ItemCostVisible, which the
    /// height step and CountLabel read afterwards. UpdateSlider must also create the slider before
    /// UpdatePrice reads its SelectedCount.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();

        UseButtonText = Language.Common.Apply;
        BuyButtonText = Language.Common.Buy;
        BuyAndUseButtonText = Language.Common.BuyAndApply;
        CancelButtonText = Language.Common.Cancel;
		ItemActionLabel = Language.Items_Mass_Use.resultUsing;
        // Reads with the literal key "mode", the same string as MassiveActionConst.DataMode, which
        // the dialog uses.
        _mode = Data.Get<MassiveActionConst.Mode>("mode");
        int itemId = Data.Get<int>("itemId");
        _item = CoreBase.Game.Dictionary.Items[itemId];
        // The action stored under DataMassiveApplyAction may be absent; the click handlers then
        // only close the panel.
        _massiveAction = Data.Get<UnityAction<BaseItem.UseItemData>>(MassiveActionConst.DataMassiveApplyAction);

        if (_item != null)
        {
            Title = Language.Items.Name[_item.Id];

            // Each mode shows exactly one action button. Use never sets ItemCostVisible here, and
            // Buy never sets ItemActionVisible.
            switch (_mode)
            {
                case MassiveActionConst.Mode.Use:
                    // The item name is highlighted in the section title with NGUI color markup.
                    SectionTitle = string.Format(Language.Items_Mass_Use.massUseItems, Colorise(Title, "fee3a0"));
                    UseButtonVisible = true;
                    ItemActionVisible = !ItemTypesWithHiddenAction.Contains(_item.Type);
                    break;
                case MassiveActionConst.Mode.Buy:
                    SectionTitle = string.Format(Language.Items_Mass_Use.massBuyItems, Colorise(Title, "fee3a0"));
                    BuyButtonVisible = true;
                    ItemCostVisible = true;
                    break;
                case MassiveActionConst.Mode.BuyAndUse:
                    SectionTitle = string.Format(Language.Items_Mass_Use.massBuyAndUseItems, Colorise(Title, "fee3a0"));
                    BuyAndUseButtonVisible = true;
                    ItemActionVisible = !ItemTypesWithHiddenAction.Contains(_item.Type);
                    ItemCostVisible = true;
                    break;
            }

            // This holds for Buy mode and for the hidden-action types. The fixed height of 567 is
            // applied on the next frame through Helper.Wait1Frame, not at once.
            if (!ItemActionVisible)
            {
                Helper.Wait1Frame(() =>
                {
                    UIWidget.height = 567;
                });
            }
            // The label mentions price only when the cost row shows, that is in Buy and BuyAndUse
            // modes.
            CountLabel = ItemCostVisible ? Language.Items_Mass_Use.amountAndPrice : Language.Items_Mass_Use.amountItems;

            SetImage(ImageProperty, _item.IconURL);
            Description = Language.Items.Description_tech[_item.Id];

            UpdateSlider();
            UpdatePrice();
            SetItemActionIcon();
        }
    }

    /// <summary>
    /// Recomputes the maximum and re-initialises the existing SliderContext, so bindings to
    /// SliderEzVariableContext stay on one object. The start value defaults to 0, and UpdatePrice
    /// is passed in so the slider can refresh the cost and effect text when the count changes.
    /// </summary>
    private void UpdateSlider(int selectedUnits = 0)
    {
        CalcMaxItemsNumber();

        Slider = Slider ?? new SliderContext();
        Slider.Init(selectedUnits, _maxItemsNumber, 1, this, UpdatePrice, "{0}");
    }

    /// <summary>
    /// Takes the player's stock in Use mode, or how many the player can pay for in the buying
    /// modes, then caps it by CalcMaxItemsLimit. Example for BuyAndUse: money 1050, transfer cap
    /// 100000 and price 100 give 1050 / 100 = 10 by integer division, and a usefulness limit of 4
    /// then lowers it to 4.
    /// </summary>
    private void CalcMaxItemsNumber()
    {
        var maxItemsLimit = CalcMaxItemsLimit();
        if (_mode == MassiveActionConst.Mode.Use)
        {
            var userItem = DataHelper.GetUserItem(_item.Id);
            // Zero when the player has no record of the item.
            _maxItemsNumber = userItem != null ? userItem.Count : 0;
        }
        else
        {
            // Money above the transfer cap does not count, and the integer division drops any
            // remainder.
            _maxItemsNumber = Mathf.Min(CoreBase.Game.User.Money, (int)CoreBase.Game.Dictionary.Commons[CommonConstants.MaxTransferCount].Value) / _item.RealMoney;
        }
        _maxItemsNumber = Mathf.Min(_maxItemsNumber, maxItemsLimit);
    }

    /// <summary>
    /// Counts how many items it takes to reach the cap of the stat the item raises, rounding up, so
    /// the last item may overshoot. Only Use and BuyAndUse modes are limited, and only for the four
    /// listed types. Everything else returns int.MaxValue, which leaves the stock or money bound in
    /// charge.
    /// </summary>
    private int CalcMaxItemsLimit()
    {
        var result = int.MaxValue;
        if (_mode == MassiveActionConst.Mode.Use || _mode == MassiveActionConst.Mode.BuyAndUse)
        {
            var hero = CoreBase.Game.User.CurrentCity.Hero;
            switch (_item.Type)
            {
                case ItemType.HeroBonusPower:
                    // Example: cap 100, current power 75 and item value 10 give ceil(2.5) = 3
                    // items.
                    result = Mathf.CeilToInt((CoreBase.Game.Dictionary.Commons[CommonConstants.MaxHeroSpellPower].Value - hero.SpellPower) / _item.Value);
                    break;
                case ItemType.HeroBonusExperience:
                    // Multiplier from the palace warrior XP bonus: 100 plus the bonus percentage,
                    // over 100. FormatItemActionValue uses the same formula.
                    var xpBuildingBonus = (100 + DataHelper.GetBuildingBonus(DictionaryInfo.BuildingType.PalaceWarrior, DictionaryInfo.BuildingBonusType.HeroXpGainBonus, CoreBase.Game.User.CurrentCityId)) / 100;
                    var expPoints = CalcExpPointsToMax(hero);
                    // Dividing by the boosted gain per item means fewer items are needed when the
                    // building bonus is higher.
                    result = Mathf.CeilToInt(expPoints / (_item.Value * xpBuildingBonus));
                    break;
                case ItemType.VipPoints:
                    // Indexes VipLevels by its Count, treating that key as the top level, and
                    // takes that level's points as the ceiling.
                    var maxVipPoints = CoreBase.Game.Dictionary.VipLevels[CoreBase.Game.Dictionary.VipLevels.Count].Points;
                    float vipPointDifference = maxVipPoints - CoreBase.Game.User.VipPoints;
                    result = Mathf.CeilToInt(vipPointDifference / _item.Value);
                    break;
                case ItemType.SetPoints:
                    // Same pattern, with the last hero set's required points as the ceiling.
                    float maxSetPoints = CoreBase.Game.Dictionary.HeroSets[CoreBase.Game.Dictionary.HeroSets.Count].RequeredPoints;
                    float setPointDifference = maxSetPoints - hero.SetsPoints;
                    result = Mathf.CeilToInt(setPointDifference / _item.Value);
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Sums the XP still needed to reach the top hero level, reading HeroLevels[i].Xp as the XP to
    /// go from level i-1 to i. Levels above the next one count in full; the next level counts minus
    /// the hero's current XP, and then the loop stops. Example: with 5 levels, a hero at level 3
    /// with 200 XP, Xp[5] = 1000 and Xp[4] = 500 gives 1000 + (500 - 200) = 1300.
    /// </summary>
    private long CalcExpPointsToMax(HeroData hero)
    {
        long result = 0;
        for (int i = CoreBase.Game.Dictionary.HeroLevels.Count; i >= 2 && i > hero.Level; i--)
        {
            if (i > hero.Level + 1)
            {
                result += CoreBase.Game.Dictionary.HeroLevels[i].Xp;
            }
            else
            {
                result += CoreBase.Game.Dictionary.HeroLevels[i].Xp - (int)hero.Xp;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Recomputes the cost row and the effect row from the current slider count. For example, 7
    /// items at price 50 show a cost of 350, formatted with a separator.
    /// </summary>
    private void UpdatePrice()
    {
        ItemCostValue = Helper.FormatNumberWithSeparator(Slider.SelectedCount * _item.RealMoney);
        ItemActionValue = FormatItemActionValue();
    }

    /// <summary>
    /// Picks the effect icon from the item type; types not listed leave ItemActionIcon unchanged.
    /// The Time group must match the speedup list in FormatItemActionValue.
    /// </summary>
    private void SetItemActionIcon()
    {
        switch (_item.Type)
        {
            case ItemType.HeroBonusExperience:
                ItemActionIcon = (int)ItemIcon.Exp;
                break;
            case ItemType.BoostFarmFood:
                ItemActionIcon = (int)ItemIcon.Food;
                break;
            case ItemType.BoostLumber:
                ItemActionIcon = (int)ItemIcon.Wood;
                break;
            case ItemType.BoostQuarry:
                ItemActionIcon = (int)ItemIcon.Stone;
                break;
            case ItemType.BoostMine:
                ItemActionIcon = (int)ItemIcon.Iron;
                break;
            case ItemType.BoostGoldFarm:
                ItemActionIcon = (int)ItemIcon.Silver;
                break;
            case ItemType.HeroBonusPower:
                ItemActionIcon = (int)ItemIcon.Energy;
                break;
            case ItemType.VipPoints:
                ItemActionIcon = (int)ItemIcon.Vip;
                break;
            case ItemType.BoostShortUpgrade:
            case ItemType.BoostUpgradeBuilding:
            case ItemType.BoostUpgradeBuildingsCommon:
            case ItemType.BoostUpgradeBuildingOffence:
            case ItemType.BoostsUpgradeBuildingLogistics:
            case ItemType.BoostsUpgradeBuildingsOffenseLogistic:
            case ItemType.BoostsUpgradeLevel:
            case ItemType.BoostReserchLevel:
            case ItemType.BoostUpgradeWonderLevel:
            case ItemType.BoostResearchAll:
            case ItemType.BoostUpgradeManorLevel:
            case ItemType.BoostUpgradeTroopsLevel:
            case ItemType.BoostUpgradeBlacksmith:
            case ItemType.BoostUpgradeBattle:
            case ItemType.BoostsResetBuilding:
            case ItemType.BoostsResetWonder:
            case ItemType.BoostsResetBlackSmith:
            case ItemType.BoostsResearchBuilding:
            case ItemType.BoostsResearchWonder:
            case ItemType.BoostsResearchBlacksmith:
            case ItemType.BoostsSpeedupBattle:
            case ItemType.BoostMarch:
                ItemActionIcon = (int)ItemIcon.Time;
                break;
        }
    }

    /// <summary>
    /// Returns the effect text for the selected count: a duration for extra-resource items and
    /// speedups, otherwise an amount. The XP building bonus applies only to HeroBonusExperience
    /// items.
    /// </summary>
    private string FormatItemActionValue()
    {
        float bonus = 1;
        if (_item.Type == ItemType.HeroBonusExperience)
        {
            bonus = (100 + DataHelper.GetBuildingBonus(DictionaryInfo.BuildingType.PalaceWarrior, DictionaryInfo.BuildingBonusType.HeroXpGainBonus, CoreBase.Game.User.CurrentCityId)) / 100;
        }

        if (_item.Type == ItemType.ResourcesExtra || _item.Type == ItemType.SilverExtraBonus)
        {
            // A duration built from Value; for example, 3 items of Value 3600 give 10800 seconds
            // passed to SecondsToString.
            return Helper.SecondsToString(Slider.SelectedCount * _item.Value);
        }
        // Speedup types use the item's Time field instead of Value. This is the same set that
        // SetItemActionIcon maps to the Time icon, so a new speedup type has to be added in both
        // places.
        if (_item.Type == ItemType.BoostShortUpgrade || _item.Type == ItemType.BoostUpgradeBuilding || _item.Type == ItemType.BoostUpgradeTroopsLevel ||
            _item.Type == ItemType.BoostUpgradeBuildingsCommon || _item.Type == ItemType.BoostUpgradeBuildingOffence ||
            _item.Type == ItemType.BoostsUpgradeBuildingLogistics || _item.Type == ItemType.BoostsUpgradeBuildingsOffenseLogistic ||
            _item.Type == ItemType.BoostsUpgradeLevel || _item.Type == ItemType.BoostUpgradeWonderLevel || _item.Type == ItemType.BoostResearchAll ||
            _item.Type == ItemType.BoostUpgradeManorLevel || _item.Type == ItemType.BoostUpgradeBattle || _item.Type == ItemType.BoostsResetBuilding ||
            _item.Type == ItemType.BoostsResetWonder || _item.Type == ItemType.BoostsResetBlackSmith || _item.Type == ItemType.BoostsResearchBuilding ||
            _item.Type == ItemType.BoostsResearchWonder || _item.Type == ItemType.BoostReserchLevel || _item.Type == ItemType.BoostsResearchBlacksmith ||
            _item.Type == ItemType.BoostsSpeedupBattle || _item.Type == ItemType.BoostMarch || _item.Type == ItemType.BoostUpgradeBlacksmith)
        {
            return Helper.SecondsToString(Slider.SelectedCount * _item.Time);
        }
        // The amount is rounded up after the bonus. For example, 3 XP items of Value 1000 with a
        // multiplier of 1.2 give 3600, shown as "3,600".
        return Helper.FormatNumberWithSeparator(Mathf.CeilToInt((long)Slider.SelectedCount * _item.Value * bonus), ",");
    }

    /// <summary>
    /// Closes without calling the action.
    /// </summary>
    public void CancelButtonClick()
    {
        PanelManager.Close(ParentPanel);
    }

    /// <summary>
    /// If the total cost exceeds the player's money, nothing happens and the dialog stays open.
    /// Otherwise the callback receives the item, true and the count.
    /// </summary>
    public void BuyButtonClick()
    {
        if (Slider.SelectedCount * _item.RealMoney <= CoreBase.Game.User.Money)
        {
            if (_massiveAction != null)
            {
                _massiveAction(new BaseItem.UseItemData(_item, true, Slider.SelectedCount));
            }
            PanelManager.Close(ParentPanel);
        }
    }

    /// <summary>
    /// There is no money check here. The callback receives false as the second argument, and the
    /// panel closes even when no callback was given.
    /// </summary>
    public void UseButtonClick()
    {
        if (_massiveAction != null)
        {
            _massiveAction(new BaseItem.UseItemData(_item, false, Slider.SelectedCount));
        }
        PanelManager.Close(ParentPanel);
    }

    /// <summary>
    /// Same check and the same UseItemData as BuyButtonClick, with true as the second argument, so
    /// the data does not tell the callback which of the two buttons was pressed.
    /// </summary>
    public void BuyAndUseButtonClick()
    {
        if (Slider.SelectedCount * _item.RealMoney <= CoreBase.Game.User.Money)
        {
            if (_massiveAction != null)
            {
                _massiveAction(new BaseItem.UseItemData(_item, true, Slider.SelectedCount));
            }
            PanelManager.Close(ParentPanel);
        }
    }
}
