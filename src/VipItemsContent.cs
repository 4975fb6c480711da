/*
 * Builds a vertical panel that lists usable VIP items of one type under a header. The type comes
 * from the panel's Data under "itemType": it picks the header and filters the dictionary items
 * shown in the scroll list. RebuildItems removes the old tiles and fills new ones. Using an item
 * that costs no money sends the use request to the server.
 */
using System;
using System.Collections.Generic;
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;

public class VipItemsContent : VerticalDynamicContent
{
	private ListBox _list;

	private int _vipLevel;

	private IItemActionValidator _actionValidator;

	public VipItemsContent(string prefab = "EmptyControlWithBackground")
		: base(prefab, 768)
	{
		_layoutType = LayoutType.Vertical;
		_actionValidator = IoCSetup.Resolve<IItemActionValidator>();
	}

	public void RebuildItems(ItemGroup group)
	{
		// Updates are locked while tiles are removed and refilled, then unlocked and the list is
		// scrolled back to the top.
		LockUpdate();
		HideAll();
		_list.CleanChilds();
		FillItems();
		LockUpdate(false);
		_list.ScrollToPosition(0);
	}

	public override void Clean()
	{
		CoreBase.Game.VipStatusManager.Changed -= VipStatusChangedHandler;
		// Tiles go back to the pool before base cleanup so they can be reused.
		SaveItemsToPool();
		base.Clean();
	}

	private void SaveItemsToPool()
	{
		_list.AddChildsToPool<BaseItem>();
		_list.CleanChilds();
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		AddUpSpacing();
		// VipPointsBar puts the VIP status bar on top; any other type gets the points status
		// content resolved through IoC.
		if (Data.Get<ItemType>("itemType") == ItemType.VipPointsBar)
		{
			this.AddChild<VipExpBarControl>();
		}
		else
		{
			AddChild(IoCSetup.Resolve<VipPointsStatusContent>());
		}
		AddSpacingAfterHeader();
		_list = this.AddChild<ListBox>();
		_list.DecelerationAmount = 0.79f;
		_list.ListDirection = UIListBox.ListDirection.TopToBottom;
		_list.Anchor = HorizontalAnchor.Center;
		AddChild(new VBottomBorderSpacingControl(12));
		_vipLevel = CoreBase.Game.User.VipStatusData.Id;
		CoreBase.Game.VipStatusManager.Changed += VipStatusChangedHandler;
	}

	protected virtual void AddUpSpacing()
	{
		AddChild(new VBorderSpacingControl(17));
	}

	protected virtual void AddSpacingAfterHeader()
	{
		AddChild(new VBorderSpacingControl(6));
	}

	private void VipStatusChangedHandler(VipStatusData data)
	{
	}

	private void FillItems()
	{
		_list.AllowScroll = true;
		ItemType itemType = Data.Get<ItemType>("itemType");
		List<Item> items = new List<Item>();
		foreach (KeyValuePair<int, Item> entry in CoreBase.Game.Dictionary.Items)
		{
			if (entry.Value.Type == itemType)
			{
				items.Add(entry.Value);
			}
		}
		// Ascending by SortId, so lower SortId values come first.
		items.Sort((Item def1, Item def2) => def1.SortId - def2.SortId);
		for (int i = 0; i < items.Count; i++)
		{
			Item info = items[i];
			// An item is listed if the user holds one or if it is not hidden; hidden items the
			// user lacks are skipped.
			if (DataHelper.GetUserItem(info.Id) != null || info.AccessType != ItemAccessTypes.Hidden)
			{
				VipItem vipItem = IoCSetup.Resolve<VipItem>(info.Type, info.Id);
				vipItem.ActionValidator = _actionValidator;
				vipItem.UseClick += ItemUseClickHandler;
				_list.AddChild(vipItem);
				vipItem.SetItem(info);
			}
		}
	}

	private void HideAll()
	{
		for (int i = 0; i < _list.ChildCount; i++)
		{
			DynamicControl child = _list.GetChild(i);
			child.Visible = false;
			VipItem vipItem = child as VipItem;
			if (vipItem != null)
			{
				vipItem.SetItem(null);
			}
		}
	}

	private void ItemUseClickHandler(BaseItem.UseItemData data)
	{
		// Only uses that cost no money are handled here: the sound plays, the request goes out for
		// the panel's city, and Result is set to true. Otherwise nothing changes in this handler.
		if (!data.Money)
		{
			SoundManager.Instance.PlaySoundByName("apply_subject");
			CoreBase.Server.Item.UseItem(Data.CityId, data.Item.Id, data.Count);
			data.Result = true;
		}
	}
}
