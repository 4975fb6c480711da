/*
 * Embeds a slider in a speedup view so the player can spend many speedup items on one running
 * task. The owner sets Mode, Item and SpeedupBlock; then CreateControls, or a later UpdateData
 * call, rebuilds the slider. SpeedupBlock's RemainingTime caps the count, and its
 * AdditionalSpeedupTime receives the preview from UpdatePrice. The buttons send the request to the
 * server directly and then raise OnCancel.
 */
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using UnityEngine.Events;

public class MassiveSpeedupBlock : DynamicControl
{
    public MassiveActionConst.Mode Mode;
    public DictionaryInfo.Item Item;
    public SpeedupBlock SpeedupBlock;

    /// <summary>
    /// Raised after a Use or BuyAndUse request is sent; these handlers close nothing themselves.
    /// </summary>
    public event UnityAction OnCancel;

    public readonly VariableContext<SliderContext> SliderEzVariableContext = new VariableContext<SliderContext>();

    private int _maxItemsNumber;

    public MassiveSpeedupBlock()
        : base("MassiveSpeedupBlock")
    {
        ExcludeFromLayout = true;
    }

    private readonly Property<bool> _privateMassiveSpeedupBlockVisibleProperty = new Property<bool>();
    public Property<bool> MassiveSpeedupBlockVisibleProperty
    {
        get { return _privateMassiveSpeedupBlockVisibleProperty; }
    }

    public bool MassiveSpeedupBlockVisible
    {
        get
        {
            return MassiveSpeedupBlockVisibleProperty.GetValue();
        }
        set
        {
            MassiveSpeedupBlockVisibleProperty.SetValue(value);

            // Hiding the block clears the extra time this slider pushed into SpeedupBlock.
            if (!value && SpeedupBlock != null)
            {
                SpeedupBlock.AdditionalSpeedupTime = 0;
            }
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

    private readonly Property<string> _privateCostValueProperty = new Property<string>();
    public Property<string> CostValueProperty
    {
        get { return _privateCostValueProperty; }
    }

    public string CostValue
    {
        get
        {
            return CostValueProperty.GetValue();
        }
        set
        {
            CostValueProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateCostLabelProperty = new Property<string>();
    public Property<string> CostLabelProperty
    {
        get { return _privateCostLabelProperty; }
    }

    public string CostLabel
    {
        get
        {
            return CostLabelProperty.GetValue();
        }
        set
        {
            CostLabelProperty.SetValue(value);
        }
    }

    private readonly Property<bool> _privateCostVisibleProperty = new Property<bool>();
    public Property<bool> CostVisibleProperty
    {
        get { return _privateCostVisibleProperty; }
    }

    public bool CostVisible
    {
        get
        {
            return CostVisibleProperty.GetValue();
        }
        set
        {
            CostVisibleProperty.SetValue(value);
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
    /// Does nothing until Item is set. The cost row shows only in BuyAndUse mode, and the height is
    /// applied on the next frame: 268 with the cost row, 208 without.
    /// </summary>
    public void UpdateData()
    {
        if (Item != null)
        {
            CostVisible = Mode == MassiveActionConst.Mode.BuyAndUse;

            UpdateSlider();
            UpdatePrice();
            Helper.Wait1Frame(() => {
                UIWidget.height = CostVisible ? 268 : 208;
            });
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        CountLabel = Language.Attack_Dialog.Amount;
        CostLabel = Language.Barracks_Dialog.Cost;
        UpdateData();
    }

    private void UpdateSlider(int selectedUnits = 0)
    {
        CalcMaxItemsNumber();

        Slider = Slider ?? new SliderContext();
        Slider.Init(selectedUnits, _maxItemsNumber, 1, this, UpdatePrice, "{0}");
    }

    /// <summary>
    /// Example: 4 items of Value 600 with a multiplier of 1 add 2400 seconds to SpeedupBlock, and
    /// at price 30 the cost reads 120.
    /// </summary>
    private void UpdatePrice()
    {
        CostValue = Helper.FormatNumberWithSeparator(Slider.SelectedCount * Item.RealMoney);
        float competitionBonus = GetCompetitionBonusMultiplier();
        SpeedupBlock.AdditionalSpeedupTime = Slider.SelectedCount * Item.Value * competitionBonus;
    }

    /// <summary>
    /// Turns the competition bonus for building speedup potions into a multiplier: 100 plus the
    /// bonus, over 100.
    /// </summary>
    private float GetCompetitionBonusMultiplier()
    {
        return (100 + CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.BuildingSpeedupPotions)) / 100;
    }

    /// <summary>
    /// Stock in Use mode; otherwise money, capped by the transfer limit and divided by the price.
    /// The result is then limited by the remaining task time in every mode.
    /// </summary>
    private void CalcMaxItemsNumber()
    {
        var maxItemsLimit = CalcMaxItemsLimit();
        if (Mode == MassiveActionConst.Mode.Use)
        {
            var userItem = DataHelper.GetUserItem(Item.Id);
            _maxItemsNumber = userItem != null ? userItem.Count : 0;
        }
        else
        {
            _maxItemsNumber = Mathf.Min(CoreBase.Game.User.Money, (int)CoreBase.Game.Dictionary.Commons[CommonConstants.MaxTransferCount].Value) / Item.RealMoney;
        }
        _maxItemsNumber = Mathf.Min(_maxItemsNumber, maxItemsLimit);
    }

    /// <summary>
    /// Items needed to cover the remaining time, rounded up. With a multiplier of 1, 3100 seconds
    /// left and 600 per item give ceil(5.17) = 6, so the last item may exceed the remaining time.
    /// </summary>
    private int CalcMaxItemsLimit()
    {
        var result = int.MaxValue;
        float timeLimit = SpeedupBlock.RemainingTime;
        result = Mathf.CeilToInt(timeLimit / (Item.Value * GetCompetitionBonusMultiplier()));

        return result;
    }

    public void CancelButtonClick()
    {
        PanelManager.Close(ParentPanel);
    }

    /// <summary>
    /// Passes the city id before the item id, while BuyAndUseItem takes them the other way round;
    /// there is no money check here.
    /// </summary>
    public void UseButtonClick()
    {
        CoreBase.Server.Item.UseItem(CoreBase.Game.User.CurrentCityId, Item.Id, Slider.SelectedCount);
        if (OnCancel != null)
        {
            OnCancel();
        }
    }

    /// <summary>
    /// Plays the purchase sound and sends the request only when the total cost fits the player's
    /// money; otherwise nothing happens and OnCancel is not raised.
    /// </summary>
    public void BuyAndUseButtonClick()
    {
        if (Slider.SelectedCount * Item.RealMoney <= CoreBase.Game.User.Money)
        {
            SoundManager.Instance.PlaySoundByName("purchase", string.Empty);
            CoreBase.Server.Item.BuyAndUseItem(Item.Id, CoreBase.Game.User.CurrentCityId, Slider.SelectedCount);
            if (OnCancel != null)
            {
                OnCancel();
            }
        }
    }
}
