/*
 * A block in the march-cancel dialog that cancels an outgoing support march with the march-return
 * item, either by using an owned one or by buying and using one. CreateControls fills the bound
 * properties from the item dictionary and the user's inventory. UpdateData runs again on every
 * march change and keeps the block visible only for OutgoingSupport. BuyAndUse and Use send the
 * cancel request, set _waitingForUse and subscribe to the plugin's Waiting event.
 * WaitUseCommandHandler clears the flag and unsubscribes, so clicks made in between are ignored.
 */
using Data;
using Braredex.Vikings.Server.API;
using EZData;
using Veltelix.Framework;
using System;
using UnityEngine;

public class MarchCancelCancelBlock : MarchControl
{
	/// <summary>
	/// True from sending a cancel request until WaitUseCommandHandler sees a non-None command.
	/// While it is set, both action methods return at once.
	/// </summary>
	protected bool _waitingForUse;

	private readonly EZData.Property<string> _privateItemDescriptionProperty = new EZData.Property<string>();

	private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();

	private readonly EZData.Property<int> _privateCountProperty = new EZData.Property<int>();

	private readonly EZData.Property<string> _privateBuyAndUseButtonTextProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateUseButtonTextProperty = new EZData.Property<string>();

	private readonly EZData.Property<int> _privatePriceProperty = new EZData.Property<int>();

	private readonly EZData.Property<bool> _privateHasItemProperty = new EZData.Property<bool>();

	public EZData.Property<string> ItemDescriptionProperty
	{
		get
		{
			return this._privateItemDescriptionProperty;
		}
	}

	public string ItemDescription
	{
		get
		{
			return this.ItemDescriptionProperty.GetValue();
		}
		set
		{
			this.ItemDescriptionProperty.SetValue(value);
		}
	}

	public EZData.Property<Texture2D> ImageProperty
	{
		get
		{
			return this._privateImageProperty;
		}
	}

	public Texture2D Image
	{
		get
		{
			return this.ImageProperty.GetValue();
		}
		set
		{
			this.ImageProperty.SetValue(value);
		}
	}

	public EZData.Property<int> CountProperty
	{
		get
		{
			return this._privateCountProperty;
		}
	}

	public int Count
	{
		get
		{
			return this.CountProperty.GetValue();
		}
		set
		{
			this.CountProperty.SetValue(value);
		}
	}

	public EZData.Property<string> BuyAndUseButtonTextProperty
	{
		get
		{
			return this._privateBuyAndUseButtonTextProperty;
		}
	}

	public string BuyAndUseButtonText
	{
		get
		{
			return this.BuyAndUseButtonTextProperty.GetValue();
		}
		set
		{
			this.BuyAndUseButtonTextProperty.SetValue(value);
		}
	}

	public EZData.Property<string> UseButtonTextProperty
	{
		get
		{
			return this._privateUseButtonTextProperty;
		}
	}

	public string UseButtonText
	{
		get
		{
			return this.UseButtonTextProperty.GetValue();
		}
		set
		{
			this.UseButtonTextProperty.SetValue(value);
		}
	}

	public EZData.Property<int> PriceProperty
	{
		get
		{
			return this._privatePriceProperty;
		}
	}

	public int Price
	{
		get
		{
			return this.PriceProperty.GetValue();
		}
		set
		{
			this.PriceProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> HasItemProperty
	{
		get
		{
			return this._privateHasItemProperty;
		}
	}

	public bool HasItem
	{
		get
		{
			return this.HasItemProperty.GetValue();
		}
		set
		{
			this.HasItemProperty.SetValue(value);
		}
	}

	public MarchCancelCancelBlock(MarchBaseData march) : base(march, "MarchCancel/CancelBlock")
	{
	}

	public void BuyAndUse()
	{
		if (this._waitingForUse)
		{
			return;
		}
		DictionaryInfo.Item itemInfo = DataHelper.GetItemInfo(Constants.MarchReturnItemId);
		// When gold is short, the billing trigger is recorded and an alert is shown: Yes goes to
		// the bank through OpenBankClick and No goes back. No request is sent, and the waiting
		// flag stays clear.
		if (CoreBase.Game.User.Money < itemInfo.RealMoney)
		{
			BillingStatistics.SetTriggerType(DepositTriggerType.MarchCancel, new string[]
			{
				itemInfo.Id.ToString()
			});
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold, new Action(this.OpenBankClick), Language.Common.Yes, new Action(PanelManager.Back), Language.Common.Noo, false);
			return;
		}
		this._waitingForUse = true;
		// This call passes true as the third argument, while Use passes false; otherwise the two
		// requests are identical.
		CoreBase.Server.March.Cancel(this.Data.CityId, MarchBase.TimerKey, true);
		// Each accepted click adds exactly one subscription, and the handler removes it once the
		// wait ends.
		global::Server.BasePlugin.Waiting += new Parameter3Handler<string, CommandWaitingType, int>(this.WaitUseCommandHandler);
	}

	public void Use()
	{
		if (this._waitingForUse)
		{
			return;
		}
		CoreBase.Server.March.Cancel(this.Data.CityId, MarchBase.TimerKey, false);
		this._waitingForUse = true;
		global::Server.BasePlugin.Waiting += new Parameter3Handler<string, CommandWaitingType, int>(this.WaitUseCommandHandler);
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		DictionaryInfo.Item itemInfo = DataHelper.GetItemInfo(Constants.MarchReturnItemId);
		this.SetImage(this.ImageProperty, itemInfo.IconURL, false);
		this.ItemDescription = this.FormatDescription(itemInfo);
		// A missing inventory entry counts as zero items, which also makes HasItem false.
		Data.ItemData userItem = DataHelper.GetUserItem(Constants.MarchReturnItemId);
		this.Count = ((userItem != null) ? userItem.Count : 0);
		this.HasItem = (this.Count > 0);
		this.Price = itemInfo.RealMoney;
		this.BuyAndUseButtonText = Language.Common.BuyAndApply;
		this.UseButtonText = Language.Common.Apply;
		// Visibility is applied at once, so the block is already hidden for other directions
		// before any march change arrives.
		this.UpdateData();
	}

	protected virtual string FormatDescription(DictionaryInfo.Item item)
	{
		// The localized sentence is wrapped in the main colour tag. The item name, bold and in the
		// secondary colour, fills its {0} placeholder.
		return string.Format("[DCA563]" + Language.CommandCenter_Dialog.WithHelpOfItemNYouAtAnyMomentCanCancelMarch + "[-]", "[FFE49C][b]" + (string)Language.Items.Name[item.Id] + "[/b][-]");
	}

	protected override void MarchChanged(UpdateTypes type, int cityId, string key)
	{
		this.UpdateData();
	}

	public void OpenBankClick()
	{
		// The alert is closed first, and then the bank is opened on top of the previous panel.
		PanelManager.Back();
		PanelManager.OpenBank(-1, false);
	}

	private void UpdateData()
	{
		// Without march data, visibility keeps whatever value it had.
		if (this.Data == null)
		{
			return;
		}
		this.Visible = (base.MarchBase.Direction == MarchDirection.OutgoingSupport);
	}

	private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
	{
		// None notifications are skipped. Any other command type ends the wait, whichever command
		// it belongs to.
		if (command == CommandWaitingType.None)
		{
			return;
		}
		this._waitingForUse = false;
		global::Server.BasePlugin.Waiting -= new Parameter3Handler<string, CommandWaitingType, int>(this.WaitUseCommandHandler);
	}
}
