/*
 * Shows a VIP or boost shop entry. When the user does not own the item it shows a price and a
 * buy-and-use button; when they do, it shows an apply button. A purchase runs BuyAndUse, then the
 * optional ActionValidator, then BuyAndUseValidated, which checks money and item type and may
 * confirm over an active boost. ForceBuyAndUse then sends the request and listens to
 * BasePlugin.Waiting until the command finishes. The _isBuyAndUse flag freezes UpdateState during
 * that window. MassiveBuyAndUse opens a panel for buying several at once.
 */
using System;
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using System.Collections.Generic;

public class VipItem : BaseItem
{
    private ShopItemBonusBlock _bonusBlock;
    /// <summary>
    /// True from ForceBuyAndUse until the Waiting handler sees a non-None command, so the buttons
    /// do not flip mid-purchase.
    /// </summary>
    private bool _isBuyAndUse;
    private readonly Property<string> _privateUseButtonTextProperty = new Property<string>();
    public Property<string> UseButtonTextProperty
    {
        get
        {
            return _privateUseButtonTextProperty;
        }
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
    private readonly Property<string> _privatePriceProperty = new Property<string>();
    public Property<string> PriceProperty
    {
        get
        {
            return _privatePriceProperty;
        }
    }
    public string Price
    {
        get
        {
            return PriceProperty.GetValue();
        }
        set
        {
            PriceProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateUseButtonVisibleProperty = new Property<bool>();
    public Property<bool> UseButtonVisibleProperty
    {
        get
        {
            return _privateUseButtonVisibleProperty;
        }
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
    private readonly Property<bool> _privatePriceVisibleProperty = new Property<bool>();
    public Property<bool> PriceVisibleProperty
    {
        get
        {
            return _privatePriceVisibleProperty;
        }
    }
    public bool PriceVisible
    {
        get
        {
            return PriceVisibleProperty.GetValue();
        }
        set
        {
            PriceVisibleProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateBuyAndUseButtonVisibleProperty = new Property<bool>();
    public Property<bool> BuyAndUseButtonVisibleProperty
    {
        get
        {
            return _privateBuyAndUseButtonVisibleProperty;
        }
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
    private readonly Property<string> _privateBuyButtonTextProperty = new Property<string>();
    public Property<string> BuyButtonTextProperty
    {
        get
        {
            return _privateBuyButtonTextProperty;
        }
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
        get
        {
            return _privateBuyAndUseButtonTextProperty;
        }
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
    private readonly Property<bool> _privateBuyButtonVisibleProperty = new Property<bool>();
    public Property<bool> BuyButtonVisibleProperty
    {
        get
        {
            return _privateBuyButtonVisibleProperty;
        }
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

    private ItemType Type { get; set; }
    /// <summary>
    /// Set in the constructor and used by UpdateState to check ownership. It is separate from Item,
    /// which comes from SetItem.
    /// </summary>
    private int ItemId { get; set; }
    public override Point PreferableSize
    {
        get
        {
            // A fixed size, whatever the content.
            return new Point(768, 228);
        }
    }
    
    public VipItem(ItemType itemType = ItemType.Vip, int itemId = 0) : base("GameItem")
    {
        Type = itemType;
        ItemId = itemId;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        UseButtonText = Language.Common.Apply;
        BuyAndUseButtonText = Language.Common.BuyAndApply;
        // Runs after the button texts are set, so ownership decides which buttons show from the
        // start.
        UpdateState();
    }

    protected override void UpdateUserData()
    {
        base.UpdateUserData();
        // The price is taken from Item.RealMoney and only when an item is set; until then Price
        // keeps its previous value.
        if (Item != null)
            Price = Helper.FormatNumberWithSeparator(Item.RealMoney);
    }

    protected override void UpdateData()
    {
        base.UpdateData();
        if (_bonusBlock == null || !Instance)
            return;
        _bonusBlock.CleanChilds();
    }

    public override void SetItem(DictionaryInfo.Item item)
    {
        base.SetItem(item);
        if (Item == null)
            return;
        // Bulk actions are allowed only when the item supports multi-apply and no tutorial is
        // running.
        MassiveActionAvailable = Item.MultyApply && !TutorialManager.Instance.IsTutorialActive;
        // UseButtonVisible is set from the held count here, but UpdateState later overwrites it
        // based on ItemId.
        UseButtonVisible = Count > 0 && Item.IsUseShop;
    }

    public void BuyAndUse()
    {
        // Ignores the click while the panel is being cleaned or another server command is pending.
        if (IsPanelCleaning || Server.BasePlugin.IsWaitCommand)
            return;
        if (ActionValidator != null)
            ActionValidator.ValidateUse(Item, BuyAndUseValidated);
        else
            BuyAndUseValidated(true);
    }

    private void BuyAndUseValidated(bool result)
    {
        // The same guards are checked again because the validator may answer later, after the
        // state has changed.
        if (!result || IsPanelCleaning || Server.BasePlugin.IsWaitCommand)
            return;
        // With too little money, the trigger is recorded for billing statistics and the
        // not-enough-money dialog opens instead of buying.
        if (CoreBase.Game.User.Money < Item.RealMoney)
        {
            BillingStatistics.SetTriggerType(DepositTriggerType.BuyItem, Item.Id.ToString());
            PanelManager.OpenNotEnoughtMoneyDialog();
            return;
        }
        // Only Vip and Boost types act here; any other item type does nothing.
        switch (Item.Type)
        {
            case ItemType.Vip:
                SoundManager.Instance.PlaySoundByName("purchase");
                ForceBuyAndUse();
                break;
            case ItemType.Boost:
                // If the user already has this boost type, a confirmation dialog opens with
                // ForceBuyAndUse as its confirm action. Otherwise the purchase goes ahead at once.
                if (CoreBase.Game.User.Boosts.ContainsKey(DataHelper.ItemTypeToBoostType(Item.Type)))
                {
                    PanelManager.ShowActivateBoostDialog(Item, DataHelper.ItemTypeToBoostType(Item.Type), new Action(ForceBuyAndUse));
                    SoundManager.Instance.PlaySoundByName("click_base");
                }
                else
                    ForceBuyAndUse();
                break;
        }
    }

    public void ForceBuyAndUse()
    {
        if (Item == null)
            return;
        _isBuyAndUse = true;
        // Buys a single item for the current city; the Waiting handler subscribed next tracks how
        // the command ends.
        CoreBase.Server.Item.BuyAndUseItem(Item.Id, CoreBase.Game.User.CurrentCityId, 1);
        Server.BasePlugin.Waiting += WaitBuyAndUseCommandHandler;
    }

    public virtual void MassiveBuyAndUse(object sender)
    {
        if (ActionValidator != null)
            ActionValidator.ValidateBuyAndUse(Item, b =>
            {
                // Proceeds only when the validator approves and CheckUserMoney passes, the same
                // checks as the path without a validator.
                if (b && CheckUserMoney())
                    ShowMassivePanel(sender, Item.Id, MassiveActionConst.Mode.BuyAndUse, MassiveBuyAndUseHandler);
            });
        else if (CheckUserMoney())
            ShowMassivePanel(sender, Item.Id, MassiveActionConst.Mode.BuyAndUse, MassiveBuyAndUseHandler);
    }

    private void MassiveBuyAndUseHandler(UseItemData data)
    {
        // A count of zero or less, or a true result from FireUseClick, ends here without a server
        // request.
        if (data.Count <= 0 || FireUseClick(data.Money, data.Count))
            return;
        SoundManager.Instance.PlaySoundByName("purchase");
        // Sends the chosen count in one request. This path neither sets _isBuyAndUse nor listens
        // to Waiting.
        CoreBase.Server.Item.BuyAndUseItem(data.Item.Id, CoreBase.Game.User.CurrentCityId, data.Count);
    }

    private void WaitBuyAndUseCommandHandler(string message, CommandWaitingType command, int error)
    {
        CoreBase.LogVerbose("Buyable item: wait buy-and-use command: msg={0}, cmd={1}", message, command);
        // None events are ignored and the handler stays subscribed. Any other command unsubscribes
        // and clears the flag, but only End refreshes user data.
        if (command == CommandWaitingType.None)
            return;
        Server.BasePlugin.Waiting -= WaitBuyAndUseCommandHandler;
        _isBuyAndUse = false;
        if (command != CommandWaitingType.End)
            return;
        UpdateUserData();
    }
    protected override void ItemsChangedHandler(UpdateTypes type, List<int> list)
    {
        // Change notifications are ignored until an item is set.
        if (Item == null)
            return;
        base.ItemsChangedHandler(type, list);
        UpdateState();
    }

    private void UpdateState()
    {
        if (_isBuyAndUse)
            return;
        // Ownership is looked up by ItemId, not by Item. State is 2 when owned and 1 otherwise,
        // and the price and buy-and-use button are hidden while owned.
        bool hasItem = DataHelper.GetUserItem(ItemId) != null;
        PriceVisible = !hasItem;
        BuyAndUseButtonVisible = !hasItem;
        UseButtonVisible = hasItem;
        State = hasItem ? 2 : 1;
    }
}
