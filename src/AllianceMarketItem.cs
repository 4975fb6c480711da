/*
 * Shows one alliance store entry whose behavior depends on a substate. Market mode (0) offers a
 * buy button priced in loyalty points. Catalog mode (1) offers an order button priced in valour
 * points, and the alliance role decides whether it shows. CreateControls sets the state and runs
 * UpdateState, UpdateData fills button texts and builds the bonus block for chest contents on
 * demand, and UpdateUserData takes price and stock from the user's alliance market items. SetItem
 * subscribes to the alliance manager's item-change event and Clean removes that subscription; buy
 * and order open the same order panel with different subtype values.
 */
using System.Collections.Generic;
using UnityEngine;
using DictionaryInfo;
using EZData;

public class AllianceMarketItem : BuyableItem
{
    /// <summary>
    /// Режим маркета
    /// </summary>
	public const int MARKET_SUBSTATE = 0;
    /// <summary>
    /// Режим каталога
    /// </summary>
	public const int CATALOG_SUBSTATE = 1;
    
	/// <summary>
	/// Created on the first UpdateData that sees chest contents, then reused and only hidden or
	/// shown. It stays null until then, and PreferableSize treats null as zero extra height.
	/// </summary>
	protected ShopItemBonusBlock _bonusBlock;

	/// <summary>
	/// Current mode, MARKET_SUBSTATE or CATALOG_SUBSTATE; set by the constructor and by
	/// UpdateState, and read when choosing price, icon and button visibility.
	/// </summary>
	protected int _substate;

    #region Properties

    private readonly Property<string> _privateOrderButtonTextProperty = new Property<string>();
    public Property<string> OrderButtonTextProperty => _privateOrderButtonTextProperty;
    public string OrderButtonText
    {
        get
        {
            return OrderButtonTextProperty.GetValue();
        }

        set
        {
            OrderButtonTextProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateOrderButtonVisibleProperty = new Property<bool>();
    public Property<bool> OrderButtonVisibleProperty => _privateOrderButtonVisibleProperty;
    public bool OrderButtonVisible
    {
        get
        {
            return OrderButtonVisibleProperty.GetValue();
        }

        set
        {
            OrderButtonVisibleProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateBuyButtonTextProperty = new Property<string>();
    public Property<string> BuyButtonTextProperty => _privateBuyButtonTextProperty;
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
    private readonly Property<bool> _privateBuyButtonVisibleProperty = new Property<bool>();
    public Property<bool> BuyButtonVisibleProperty => _privateBuyButtonVisibleProperty;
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
    private readonly Property<string> _privateIconNameProperty = new Property<string>();
    public Property<string> IconNameProperty => _privateIconNameProperty;
    public string IconName
    {
        get
        {
            return IconNameProperty.GetValue();
        }

        set
        {
            IconNameProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateOrderDisabledProperty = new Property<bool>();
    public Property<bool> OrderDisabledProperty => _privateOrderDisabledProperty;
    public bool OrderDisabled
    {
        get
        {
            return OrderDisabledProperty.GetValue();
        }

        set
        {
            OrderDisabledProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateInfinityIconVisibleProperty = new Property<bool>();
    public Property<bool> InfinityIconVisibleProperty => _privateInfinityIconVisibleProperty;
    public bool InfinityIconVisible
    {
        get
        {
            return InfinityIconVisibleProperty.GetValue();
        }

        set
        {
            InfinityIconVisibleProperty.SetValue(value);
        }
    }
    #endregion

    public AllianceMarketItem(int substate): base("GameItem")
	{
		// Images are not loaded automatically, and the same value is passed to the bonus block's
		// FillItems so its children follow this setting.
		AutoLoadImage = false;
		_substate = substate;
	}

    public override Point PreferableSize
	{
		get
		{
			// The bonus block adds its own height minus 6, but only while it exists and is
			// visible. Example: a block height of 100 gives 768 by 222 + 94 = 316.
			int bonusBlockHeight = _bonusBlock != null && _bonusBlock.Visible ? _bonusBlock.PreferableSize.Y - 6 : 0;
			return new Point(768, 222 + bonusBlockHeight);
		}
	}

    /// <summary>
    /// Заказать вещь
    /// </summary>
    public void Order()
	{
		SoundManager.Instance.PlaySoundByName("click_base");
		PanelData panelData = new PanelData();
		panelData.Set("item", Item);
		// Order and Buy differ only in the subtype value given to the panel (1 here, 4 in Buy);
		// both pass the current Item.
		panelData.Set("subtype", 1);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceMarketOrderPanel>(), panelData);
	}

    /// <summary>
    /// Купить вещь
    /// </summary>
    public override void Buy()
	{
		SoundManager.Instance.PlaySoundByName("click_base");
		PanelData panelData = new PanelData();
		panelData.Set("item", Item);
		panelData.Set("subtype", 4);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceMarketOrderPanel>(), panelData);
	}

	/// <summary>
	/// Empty override, so rect changes trigger nothing for this item.
	/// </summary>
	protected override void RectChanged()
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// UpdateState runs here with no argument, so the substate given to the constructor decides
		// the initial buttons, icon and order state.
		State = 4;
		PriceVisible = true;
		UpdateState();
	}

	protected override void UpdateData()
	{
		base.UpdateData();
		BuyButtonText = Language.Common.Buy;
		OrderButtonText = Language.Common.Procure;
		ItemCountTitile = Language.ClanStore_Dialog.InTheStore;
		// Child controls are touched only while Instance is set; LockUpdate(true) and
		// LockUpdate(false) bracket the adding and refilling of children.
		if (Instance)
		{
			if (Item != null && Item.ChestItems.Count > 0)
			{
				LockUpdate(true);
				// On first use a 220 spacer is added before the bonus block; later calls reuse
				// both, so the spacer is added once.
				if (_bonusBlock == null)
				{
					AddChild(new VBorderSpacingControl(220), -1);
					_bonusBlock = IoCSetup.Resolve<ShopItemBonusBlock>(new object[0]);
					AddChild(_bonusBlock, -1);
				}
				else
				{
					_bonusBlock.Visible = true;
				}
				// Cleared before the refill so repeated UpdateData calls do not stack duplicate
				// chest entries.
				_bonusBlock.CleanChilds();
				_bonusBlock.FillItems(Item.ChestItems, AutoLoadImage);
				LockUpdate(false);
			}
			else if (_bonusBlock != null)
			{
				// Without chest contents an existing block is hidden rather than removed, which
				// drops its height from PreferableSize.
				_bonusBlock.Visible = false;
			}
		}
	}

	/// <summary>
	/// A negative substate (the default -1) keeps the current mode and only recomputes the buttons,
	/// icon and order state.
	/// </summary>
	public void UpdateState(int substate = -1)
	{
		if (substate >= 0)
		{
			_substate = substate;
		}
		BuyButtonVisible = (_substate == MARKET_SUBSTATE);
		IconName = (_substate == MARKET_SUBSTATE) ? "loyalnost" : "doblest";
		// In catalog mode only the Member and Minister roles get an enabled order button; every
		// other role gets it hidden and disabled.
		if (_substate == CATALOG_SUBSTATE && CoreBase.Game.User.AllianceRole != Braredex.Vikings.Server.API.AllianceMemberRoleType.Member && CoreBase.Game.User.AllianceRole != Braredex.Vikings.Server.API.AllianceMemberRoleType.Minister)
		{
			OrderButtonVisible = false;
			OrderDisabled = true;
		}
		else
		{
			// Here the order button is the opposite of the buy button. It is hidden in market
			// mode, shown in catalog mode for Member or Minister, and also shown for any substate
			// other than 0 or 1.
			OrderButtonVisible = !BuyButtonVisible;
			OrderDisabled = false;
		}
	}

	public override void SetItem(Item item)
	{
		base.SetItem(item);
		// Removing before adding keeps exactly one subscription, even when SetItem is called
		// several times on the same instance.
		CoreBase.Game.AllianceManager.AllianceItemsChanged -= AllianceItemsChangedHandler;
		CoreBase.Game.AllianceManager.AllianceItemsChanged += AllianceItemsChangedHandler;
	}

	public override void Clean()
	{
		// Unsubscribed before base cleanup, so a cleaned item no longer reacts to alliance item
		// changes.
		CoreBase.Game.AllianceManager.AllianceItemsChanged -= AllianceItemsChangedHandler;
		base.Clean();
	}

	private void AllianceItemsChangedHandler(List<int> ids)
	{
		// Alliance changes are passed on as UpdateTypes.Update together with the changed ids.
		ItemsChangedHandler(UpdateTypes.Update, ids);
	}

	/// <summary>
	/// Does not call the base version, so the price is not taken from RealMoney: market mode shows
	/// LoyaltyPoints and catalog mode shows ValourPoints.
	/// </summary>
	protected override void UpdateUserData()
	{
		if (Item != null)
		{
			Price = Helper.FormatNumberWithSeparator((_substate == MARKET_SUBSTATE) ? Item.LoyaltyPoints : Item.ValourPoints, 0, ",", false);
			InfinityIconVisible = false;
			CountNumberVisible = !InfinityIconVisible;
			// Stock comes from the user's alliance market entry for this item id, and a missing
			// entry means count 0. A negative count shows the infinity icon and hides the number:
			// count -1 gives the infinity icon, while count 5 shows 5.
			if (CoreBase.Game.User.AllianceMarketItems.ContainsKey(Item.Id))
			{
				Count = CoreBase.Game.User.AllianceMarketItems[Item.Id].Count;
				InfinityIconVisible = (Count < 0);
			}
			else
			{
				Count = 0;
			}
			CountNumberVisible = !InfinityIconVisible;
			CountValue = Helper.FormatNumberWithSeparator(Count, 0, ",", false);
		}
	}

	/// <summary>
	/// Detaches this item from its parent and cleans it; does nothing when there is no parent.
	/// </summary>
	private void RemoveFromList()
	{
		if (Parent != null)
		{
			Parent.RemoveChild(this);
			Clean();
		}
	}
}
