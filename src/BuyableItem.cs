/*
 * Adds a money price and purchase actions to a base item: single buy, buy-and-use, and bulk
 * versions of both through the massive action panel. Each action can pass through ActionValidator
 * first. Its callback re-checks the panel and server wait state, then compares the user's money
 * with Item.RealMoney and either sends the server request or opens the not-enough-money dialog.
 * Buy-and-use sets the static WaitingForUse flag and listens to the server plugin's Waiting event
 * until the command finishes, so one pending buy-and-use on any item blocks new single buy-and-use
 * attempts everywhere.
 */
using UnityEngine;
using EZData;

public class BuyableItem : BaseItem
{
    /// <summary>
    /// Flags for State (beside BaseItem's SHOP_STATE...): the item is shown gray, and used by paying money.
    /// </summary>
    public static class ItemState
    {
        /// <summary>
        /// Bit 3 and bit 4, values 8 and 16, so they can be combined with other state bits.
        /// </summary>
        public const int Gray = 1 << 3;
        public const int UseByMoney = 1 << 4;
    }

    #region Properties

    private readonly Property<bool> _privateControlsDisabledProperty = new Property<bool>();
    public Property<bool> ControlsDisabledProperty => _privateControlsDisabledProperty;
    public bool ControlsDisabled
    {
        get
        {
            return ControlsDisabledProperty.GetValue();
        }

        set
        {
            ControlsDisabledProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privatePriceProperty = new Property<string>();
    public Property<string> PriceProperty => _privatePriceProperty;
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
    private readonly Property<bool> _privatePriceVisibleProperty = new Property<bool>();
    public Property<bool> PriceVisibleProperty => _privatePriceVisibleProperty;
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
    #endregion	
    /// <summary>
    /// Static and shared by every instance; ForceBuyAndUse sets it, and the wait handler clears it
    /// on the first non-Start command.
    /// </summary>
    public static bool WaitingForUse { get; private set; }

	public BuyableItem(string prefabName = "GameItem"): base(prefabName)
	{
	}

    /// <summary>
    /// Покупка вещи
    /// </summary>
    public virtual void Buy()
    {
		// Stops while the panel is being cleaned or a server command is pending.
		if (IsPanelCleaning || Server.BasePlugin.IsWaitCommand)
		{
			return;
		}
        if (ActionValidator != null)
        {
            // The validator answers through BuyValidated; without a validator the buy proceeds as
            // validated.
            ActionValidator.ValidateBuy(Item, BuyValidated);
        }
        else
        {
            BuyValidated(true);
        }
    }

    private void BuyValidated(bool result)
    {
		// The same guards repeat because the validator's answer may arrive later, after the panel
		// or server state has changed.
		if (!result || IsPanelCleaning || Server.BasePlugin.IsWaitCommand)
		{
			return;
		}
        // Example: with 50 money and RealMoney 80, the deposit trigger is recorded and the dialog
        // asks for 80; with 100 money the buy request is sent.
        if (CoreBase.Game.User.Money < Item.RealMoney)
        {
            BillingStatistics.SetTriggerType(DepositTriggerType.ShopBallance, Item.Id.ToString());
            PanelManager.OpenNotEnoughtMoneyDialog(requiredMoney:Item.RealMoney);
        }
        else
        {
            SoundManager.Instance.PlaySoundByName("purchase");
            CoreBase.Server.Item.BuyItem(Item.Id, true);
        }
    }

    public virtual void MassiveBuy(object sender)
    {
        if (ActionValidator != null)
        {
            // Order: validation, then the money check, then the bulk buy panel, whose chosen count
            // goes to MassiveBuyHandler.
            ActionValidator.ValidateBuy(Item, delegate(bool b)
            {
                if (b && CheckUserMoney())
                {
                    ShowMassivePanel(sender, Item.Id, MassiveActionConst.Mode.Buy, MassiveBuyHandler);
                }
            });
        }
        else
        {
            if (CheckUserMoney())
            {
                ShowMassivePanel(sender, Item.Id, MassiveActionConst.Mode.Buy, MassiveBuyHandler);
            }
        }
    }

    public virtual void MassiveBuyAndUse(object sender)
    {
        // Also handed to CheckBoostReactivate so that check can open the panel itself. The
        // conditions short-circuit left to right: money first, then boost, then set points.
        System.Action showMassivePanelAction = () =>
        {
            ShowMassivePanel(sender, Item.Id, MassiveActionConst.Mode.BuyAndUse, MassiveBuyAndUseHandler);
        };
        if (ActionValidator != null)
        {
            ActionValidator.ValidateBuyAndUse(Item, delegate(bool b)
            {
                if (b && CheckUserMoney() && CheckBoostReactivate(Item, showMassivePanelAction) && CheckPointsForSet())
                {
                    showMassivePanelAction();
                }
            });
        }
        else
        {
            if (CheckUserMoney() && CheckBoostReactivate(Item, showMassivePanelAction) && CheckPointsForSet())
            {
                showMassivePanelAction();
            }
        }
    }

    private void MassiveBuyHandler(BaseItem.UseItemData data)
    {
        // A count of 0 sends nothing.
        if (data.Count > 0)
        {
            SoundManager.Instance.PlaySoundByName("purchase");
            CoreBase.Server.Item.BuyItem(data.Item.Id, true, data.Count);
        }
    }

    private void MassiveBuyAndUseHandler(BaseItem.UseItemData data)
    {
        // A true result from FireUseClick stops the request; only a false result sends
        // BuyAndUseItem for the current city and the chosen count.
        if (data.Count > 0 && !FireUseClick(data.Money, data.Count))
        {
            SoundManager.Instance.PlaySoundByName("purchase");
            CoreBase.Server.Item.BuyAndUseItem(data.Item.Id, CoreBase.Game.User.CurrentCityId, data.Count);
        }
    }

    public void BuyAndUse()
    {
		if (IsPanelCleaning || Server.BasePlugin.IsWaitCommand)
		{
			return;
		}
        //Завершена пред. покупка и применение вещи
		if (WaitingForUse)
		{
			// Blocked while any item's buy-and-use is still waiting for the server.
			return;
		}
        if (ActionValidator != null)
            ActionValidator.ValidateBuyAndUse(Item, BuyAndUseValided);
        else
            BuyAndUseValided(true);
    }

    protected virtual void BuyAndUseValided(bool result)
    {
		if (!result || IsPanelCleaning || Server.BasePlugin.IsWaitCommand)
		{
			return;
		}
		// Rechecked after validation, since another buy-and-use may have started while the
		// validator was answering.
		if (WaitingForUse)
		{
			return;
		}
        if (CoreBase.Game.User.Money < Item.RealMoney)
        {
            BillingStatistics.SetTriggerType(DepositTriggerType.ShopBallanceUse, Item.Id.ToString());
            PanelManager.OpenNotEnoughtMoneyDialog(requiredMoney:Item.RealMoney);
        }
        else if (DataHelper.HasToReActiveBoost(Item))
        {
            // A boost that needs reactivation shows a dialog with ForceBuyAndUse as its confirm
            // action instead of buying now.
            PanelManager.ShowActivateBoostDialog(Item, DataHelper.ItemTypeToBoostType(Item.Type), ForceBuyAndUse);
            SoundManager.Instance.PlaySoundByName("click_base");
        }
        else if (Item.Type == Braredex.Vikings.Server.API.Dictionary.ItemType.CityTemplate &&
                 CoreBase.Game.User.CurrentCity.BoostSkin != null &&
                 CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Id != Item.Value)
        {
            // For city templates, if the current city already has a boost skin with an id other
            // than Item.Value, the user confirms through a dialog that calls ForceBuyAndUse.
            PanelManager.ShowHasAlreadyActivatedBoostDialog(Item, ForceBuyAndUse);
            SoundManager.Instance.PlaySoundByName("click_base");
        }
        else if (FireUseClick(true))
		{
			// FireUseClick returned true, so no purchase is sent from here.
			return;
        }
        else
        {
            SoundManager.Instance.PlaySoundByName("purchase");
            ForceBuyAndUse();
        }
    }

    public void ForceBuyAndUse()
    {
        if (Item != null)
        {
            // Set before the request is sent, so BuyAndUse and BuyAndUseValided refuse new
            // attempts while it is pending.
            WaitingForUse = true;
            Server.BasePlugin.Waiting += WaitUseCommandHandler;
            CoreBase.Server.Item.BuyAndUseItem(Item.Id, CoreBase.Game.User.CurrentCityId);
        }
    }

    #region Информация

    protected override void UpdateUserData()
    {
        base.UpdateUserData();
		if (Item != null)
		{
			// After the base data update, shows RealMoney formatted with a comma separator.
			Price = Helper.FormatNumberWithSeparator(Item.RealMoney, 0, ",", false);
		}
    }

    #endregion

    #region Обработчики событий

    private void WaitBuyCommandHandler(string message, CommandWaitingType command, int error)
    {

        // Removes itself first, so it handles a single wait cycle. Any command other than End
        // clears WaitingForUse and stops; End switches to WaitUseCommandHandler and calls Use.
        Server.BasePlugin.Waiting -= WaitBuyCommandHandler;
        if (command != CommandWaitingType.End)
        {
            WaitingForUse = false;
            return;
        }
        Server.BasePlugin.Waiting += WaitUseCommandHandler;
        Use();
    }

    private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
    {

        CoreBase.LogVerbose("Buyable item: wait use command: msg={0}, cmd={1}", message, command);
		// Start is ignored and keeps the subscription. Any later command clears the flag and
		// unsubscribes, and only End refreshes price and count through UpdateUserData.
		if (command == CommandWaitingType.Start)
		{
			return;
		}
        WaitingForUse = false;
        Server.BasePlugin.Waiting -= WaitUseCommandHandler;
        if (command != CommandWaitingType.End)
        {
            return;
        }
        UpdateUserData();
    }

    #endregion
}
