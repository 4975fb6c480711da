/*
 * Fills a scrolling list with item controls for one item group. In shop mode these are the
 * dictionary items of the group that are not DenyUse; in inventory mode they are the items the
 * user owns. Both modes filter by the "itemType" panel value and sort by SortId. RebuildItems
 * saves the scroll position for the old mode and group, hides and reuses existing children,
 * refills, and restores the position stored for the new pair. In shop mode a coroutine adds hidden
 * spare ShopItem controls, one per frame, for later rebuilds to reuse. Controls load images and
 * update only when the list reports them visible, and use clicks are routed by item type to
 * panels, confirmation alerts or server UseItem calls.
 */
using System.Collections;
using System.Collections.Generic;
using Data;
using DictionaryInfo;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class ItemShopContent : VerticalDynamicContent
{
	/// <summary>
	/// Controls that have already run Update while visible. It is emptied on each rebuild and
	/// whenever any panel closes, so those controls update again.
	/// </summary>
	private readonly Dictionary<BaseItem, bool> _updatedControls = new Dictionary<BaseItem, bool>();

	private ListBox _list;

	/// <summary>
	/// Accumulates the preferred heights of the top and bottom border controls.
	/// </summary>
	private int _excludeHeight;

	private SpacingControl _messageSpacing;

    private MessageBlock _message;

	private IEnumerator _fillShopCoroutine;

	/// <summary>
	/// Current mode, paired with _group below; together they form the key for saved scroll
	/// positions.
	/// </summary>
	private bool _isInventory;

	private ItemGroup _group;

	protected HintControl _hint;

	public EmptyHandler CloseItemShop;

	/// <summary>
	/// The hint click handlers index these lists by the target id registered during filling.
	/// </summary>
	protected List<ShopItem> _shopItems;

	protected List<InventoryItem> _inventoryItems;

	private IItemActionValidator _actionValidator;

	/// <summary>
	/// Slot increase from the last inventory-increase use, kept for the alert shown once the server
	/// reports the new size.
	/// </summary>
	private int _inventoryIncrease;

	public ItemShopContent()
		: base("EmptyControlWithBackground", 768)
	{
		_layoutType = LayoutType.Vertical;
		_actionValidator = IoCSetup.Resolve<IItemActionValidator>();
	}

	public void RebuildItems(bool isInventory, ItemGroup group, bool forceRebuild = false)
	{
		// Saved under the previous mode and group before they are overwritten, for example "True"
		// followed by the group name for the inventory. The restore at the end uses the key of the
		// new pair.
		_list.SavePosition(_isInventory.ToString() + _group.ToString());
		_isInventory = isInventory;
		_group = group;
		// An unfinished prefill coroutine is stopped and the field cleared, because FillShopItems
		// starts a new one only while the field is null.
		if (_fillShopCoroutine != null)
		{
			PanelManager.Instance.StopCoroutine(_fillShopCoroutine);
		}
		_fillShopCoroutine = null;
		LockUpdate(Lock: true);
		if (_hint != null)
		{
			_hint.Clean();
			_hint = null;
		}
		// Each rebuild gets a fresh hint, so no targets from the previous listing remain.
		_hint = new HintControl(_list.Instance, 50);
		_updatedControls.Clear();
		// Every child is hidden and emptied, the empty message included; the fill below shows only
		// the children it uses.
		HideAll();
		_list.ScrollToPosition(0);
		if (isInventory)
		{
			FillMyItems(group);
		}
		else
		{
			FillShopItems(group);
		}
		LockUpdate(Lock: false);
		_list.RestorePosition(_isInventory.ToString() + _group.ToString());
	}

	public override void Clean()
	{
		if (_fillShopCoroutine != null)
		{
			PanelManager.Instance.StopCoroutine(_fillShopCoroutine);
		}
		_fillShopCoroutine = null;
		// Undoes the subscriptions made in CreateControls and hands the item children to the pool.
		CoreBase.Game.ItemManager.ItemsChanged -= ItemsChangedHandler;
		SaveItemsToPool();
		if (_hint != null)
		{
			_hint.Clean();
			_hint = null;
		}
		PanelManager.Instance.PanelClosed -= PanelClosedHandler;
		base.Clean();
	}

	private void SaveItemsToPool()
	{
		// BaseItem children go to the pool before the list drops all its children.
		_list.AddChildsToPool<BaseItem>();
		_list.CleanChilds();
	}

	protected virtual void AddTopBorder()
	{
		AddChild(new VBorderSpacingControl(11));
		_excludeHeight += GetChild(ChildCount - 1).PreferableSize.Y;
	}

	protected virtual void AddBottomBorder()
	{
		AddChild(new VBottomBorderSpacingControl(12));
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		AddTopBorder();
		_list = AddChild<ListBox>();
		// The list disables items it hides, and each visibility change reaches
		// ItemVisibleChangedHandler.
		_list.ItemVisibleChanged += ItemVisibleChangedHandler;
		_list.DisableInvisibleItems = true;
		_messageSpacing = new SpacingControl(1, 1);
		_list.AddChild(_messageSpacing);
		_messageSpacing.Visible = false;
		_message = new MessageBlock(Language.Items_Store_Dialog.YouDontHaveItemsOfThisCategory);
		_message.IsFlexibleHeight = true;
        _list.AddChild(_message);
		_message.Visible = false;
		AddBottomBorder();
		// The last child here is whatever AddBottomBorder appended, and its height joins the top
		// border's in _excludeHeight.
		_excludeHeight += GetChild(ChildCount - 1).PreferableSize.Y;
		_list.DecelerationAmount = 0.7f;
		_list.ListDirection = UIListBox.ListDirection.TopToBottom;
		_list.Anchor = HorizontalAnchor.Center;
		CoreBase.Game.ItemManager.ItemsChanged += ItemsChangedHandler;
		PanelManager.Instance.PanelClosed += PanelClosedHandler;
	}

	private void PanelClosedHandler(DynamicControl dynamicControl)
	{
		_updatedControls.Clear();
	}

	/// <summary>
	/// Only inventory mode with a group reacts. The count is by group alone, without the itemType
	/// filter FillMyItems applies, and it drives the empty message. When the message appears, the
	/// layout is recomputed.
	/// </summary>
	protected virtual void ItemsChangedHandler(UpdateTypes type, List<int> list)
	{
		if (!_isInventory || _group == ItemGroup.None)
		{
			return;
		}
		int groupItemCount = 0;
		foreach (KeyValuePair<int, ItemData> userItem in CoreBase.Game.User.Items)
		{
			DictionaryInfo.Item item = CoreBase.Game.Dictionary.Items[userItem.Key];
			if (item.ItemGroup == _group)
			{
				groupItemCount++;
			}
		}
		_messageSpacing.Visible = groupItemCount == 0;
		_message.Visible = groupItemCount == 0;
		if (_message.Visible)
		{
			RectChanged();
		}
	}

	private void FillShopItems(ItemGroup group)
	{
		// With ItemGroup.None nothing is filled, and the children HideAll hid stay hidden.
		if (group == ItemGroup.None)
		{
			return;
		}
		_messageSpacing.Visible = false;
        _message.Visible = false;
		_list.AllowScroll = true;
		int i = 0;
		_shopItems = _list.GetChilds<ShopItem>();
		// ItemType.None means no type filter.
		ItemType itemType = Data.Get<ItemType>("itemType");
		int shownCount = 0;
		List<DictionaryInfo.Item> groupItems = new List<DictionaryInfo.Item>();
		foreach (KeyValuePair<int, DictionaryInfo.Item> entry in CoreBase.Game.Dictionary.Items)
		{
			DictionaryInfo.Item item = entry.Value;
			if (item.ItemGroup == group && (itemType == ItemType.None || item.Type == itemType) && item.AccessType != ItemAccessTypes.DenyUse)
			{
				groupItems.Add(item);
			}
		}
		// Ascending SortId, compared by subtracting the two ids.
		groupItems.Sort((DictionaryInfo.Item def1, DictionaryInfo.Item def2) => def1.SortId - def2.SortId);
		for (int j = 0; j < groupItems.Count; j++)
		{
			DictionaryInfo.Item groupItem = groupItems[j];
			ShopItem shopItem;
			// Existing ShopItem children are reused in list order. More come from the pool, or
			// from IoC when the pool has none. Only newly taken controls get the validator and the
			// UseClick handler here.
			if (i < _shopItems.Count)
			{
				shopItem = _shopItems[i++];
				shopItem.Visible = true;
			}
			else
			{
				shopItem = PoolManager.Instance.GetControl<ShopItem>();
				if (shopItem == null)
				{
					shopItem = IoCSetup.Resolve<ShopItem>();
				}
				shopItem.ActionValidator = _actionValidator;
				shopItem.UseClick += ItemUseClickHandler;
				shopItem.Visible = true;
				_list.AddChild(shopItem);
			}
			// Spares from the prefill coroutine have their inner content switched off, so it is
			// switched on for every control used.
			shopItem.InnerContent.gameObject.SetActive(value: true);
			shopItem.SetItem(groupItem);
			// Items with a competition bonus get a hint on their icon. The target id is j, the
			// index ShopHintClick uses into _shopItems.
			if (shopItem.CompetitionBonus)
			{
				GameObject imageObject = shopItem.Instance.transform.Find("Background/Image").gameObject;
				GameObject arrowObject = shopItem.Instance.transform.Find("Background/Image/IconContainer/CompetitionBonus").gameObject;
				_hint.RegisterTarget(arrowObject, imageObject, _list, ShopHintClick, null, 5f, j, 720);
			}
			shownCount++;
		}
		// Read again so the list includes the controls added above.
		_shopItems = _list.GetChilds<ShopItem>();
		if (_fillShopCoroutine == null)
		{
			_fillShopCoroutine = FillShopCoroutine();
			PanelManager.Instance.StartCoroutine(_fillShopCoroutine);
		}
	}

	protected virtual void ShopHintClick()
	{
		PanelData panelData = new PanelData();
		// The bonus value of the item whose hint was tapped becomes the format argument of
		// SpeedUpOn, wrapped in colour markup.
		panelData.Set("text", string.Format("[FFE49C]" + Language.Common.SpeedUpOn, "[-][FEDF03]" + _shopItems[_hint.ActiveTarget.Id].CompetitionBonusValue + "[-]"));
		_hint.SetData(panelData);
	}

	protected virtual void InventoryHintClick()
	{
		PanelData panelData = new PanelData();
		panelData.Set("text", string.Format("[FFE49C]" + Language.Common.SpeedUpOn, "[-][FEDF03]" + _inventoryItems[_hint.ActiveTarget.Id].CompetitionBonusValue + "[-]"));
		_hint.SetData(panelData);
	}

	/// <summary>
	/// Waits one frame, then adds one hidden ShopItem per frame until the list holds more than 60.
	/// For example, with 10 present it adds 51 over 51 frames. Each spare has its inner content
	/// off, and panel updates pause while it is added. The coroutine ends at once if the control is
	/// no longer created or has no parent panel.
	/// </summary>
	private IEnumerator FillShopCoroutine()
	{
		yield return null;
		while (true)
		{
			List<ShopItem> shopItems = _list.GetChilds<ShopItem>();
			if (shopItems.Count > 60)
			{
				break;
			}
			if (!IsCreated || ParentPanel == null)
			{
				yield break;
			}
			ShopItem item = PoolManager.Instance.GetControl<ShopItem>();
			if (item == null)
			{
				item = IoCSetup.Resolve<ShopItem>();
			}
			item.ActionValidator = _actionValidator;
			item.UseClick += ItemUseClickHandler;
			item.Visible = false;
			ParentPanel.AllowUpdate = false;
			_list.AddChild(item);
			item.InnerContent.gameObject.SetActive(value: false);
			item.SetPositionAndRect(3000, 0);
			ParentPanel.AllowUpdate = true;
			yield return null;
		}
		_fillShopCoroutine = null;
		CoreBase.Log("FillShopCoroutine done");
	}

	private void FillMyItems(ItemGroup group)
	{
		if (group == ItemGroup.None)
		{
			return;
		}
		int i = 0;
		int matchCount = 0;
		// On later calls the previous inventory controls are cleaned and the list emptied, so
		// every control then comes from the pool or IoC. Only the first call reuses InventoryItem
		// children already in the list.
		if (_inventoryItems != null)
		{
			for (int j = 0; j < _inventoryItems.Count; j++)
			{
				_inventoryItems[j].Clean();
			}
			_inventoryItems.Clear();
		}
		else
		{
			_inventoryItems = _list.GetChilds<InventoryItem>();
		}
		ItemType itemType = Data.Get<ItemType>("itemType");
		List<DictionaryInfo.Item> groupItems = new List<DictionaryInfo.Item>();
		foreach (KeyValuePair<int, ItemData> userItem in CoreBase.Game.User.Items)
		{
			DictionaryInfo.Item item = CoreBase.Game.Dictionary.Items[userItem.Key];
			// Owned items whose group matches and whose type matches, unless the filter is
			// ItemType.None; matchCount ends equal to groupItems.Count.
			if (item.ItemGroup == group && (item.Type == itemType || itemType == ItemType.None))
			{
				groupItems.Add(item);
				matchCount++;
			}
		}
		// With no match the empty message shows and scrolling is turned off.
		_messageSpacing.Visible = matchCount == 0;
		_message.Visible = matchCount == 0;
		_list.AllowScroll = matchCount != 0;
		if (matchCount != 0)
		{
			groupItems.Sort((DictionaryInfo.Item def1, DictionaryInfo.Item def2) => def1.SortId - def2.SortId);
			for (int k = 0; k < groupItems.Count; k++)
			{
				DictionaryInfo.Item groupItem = groupItems[k];
				InventoryItem inventoryItem;
				if (i < _inventoryItems.Count)
				{
					inventoryItem = _inventoryItems[i++];
					inventoryItem.Visible = true;
				}
				else
				{
					inventoryItem = PoolManager.Instance.GetControl<InventoryItem>();
					if (inventoryItem == null)
					{
						inventoryItem = IoCSetup.Resolve<InventoryItem>();
					}
					inventoryItem.ActionValidator = _actionValidator;
					inventoryItem.UseClick += ItemUseClickHandler;
					_list.AddChild(inventoryItem);
				}
				inventoryItem.InnerContent.gameObject.SetActive(value: true);
				inventoryItem.SetItem(groupItem);
				// The hint target id is k, the index InventoryHintClick uses into _inventoryItems.
				if (inventoryItem.CompetitionBonus)
				{
					GameObject imageObject = inventoryItem.Instance.transform.Find("Background/Image").gameObject;
					GameObject arrowObject = inventoryItem.Instance.transform.Find("Background/Image/IconContainer/CompetitionBonus").gameObject;
					_hint.RegisterTarget(arrowObject, imageObject, _list, InventoryHintClick, null, 5f, k, 720);
				}
			}
			// Refreshed only when something matched; otherwise the list stays as it was cleared
			// above.
			_inventoryItems = _list.GetChilds<InventoryItem>();
		}
	}

	private void HideAll()
	{
		for (int i = 0; i < _list.ChildCount; i++)
		{
			DynamicControl child = _list.GetChild(i);
			child.Visible = false;
			(child as BaseItem)?.SetItem(null);
		}
	}

	protected override void RectChanged()
	{
		base.RectChanged();
	}

	/// <summary>
	/// Only BaseItem controls are handled. Becoming visible activates the inner content and loads
	/// the image. It also calls Update, once per control until _updatedControls is emptied. Hiding
	/// only deactivates the content.
	/// </summary>
	private void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
	{
		if (!(control is BaseItem baseItem))
		{
			return;
		}
		baseItem.InnerContent.gameObject.SetActive(isVisible);
		if (isVisible)
		{
			baseItem.LoadImage();
			if (!_updatedControls.ContainsKey(baseItem))
			{
				_updatedControls[baseItem] = true;
				baseItem.Update();
			}
		}
	}

	private void ItemUseClickHandler(BaseItem.UseItemData data)
	{
		// Nothing happens for missing data or item, or when Money is set. Otherwise a sound plays
		// and the item type picks the action.
		if (data == null || data.Item == null || data.Money)
		{
			return;
		}
		SoundManager.Instance.PlaySoundByName("apply_subject");
		switch (data.Item.Type)
		{
		case ItemType.UserRename:
			UseItemUserRename();
			break;
		case ItemType.HeroRename:
			UseItemHeroRename();
			break;
		case ItemType.CityRename:
			UseItemCityRename();
			break;
		case ItemType.HeroSkin:
			UseItemHeroSkin();
			break;
		case ItemType.UserAvatar:
			UseItemUserAvatar();
			break;
		case ItemType.HeroPointsClear:
			UseItemHeroPointsClear();
			break;
		case ItemType.BookmarkIncreaseQuatity:
			UseItemBookmarkIncreaseQuatity(data);
			break;
		case ItemType.CityInventoryIncrease:
			UseItemCityInventoryIncrease(data);
			break;
		case ItemType.AllianceRename:
			UseItemAllianceRename();
			break;
		case ItemType.AllianceUpdateGerb:
			UseItemAllianceUpdateGerb(data);
			break;
		case ItemType.CityMoveRandom:
			UseItemCityMoveRandom(data);
			break;
		default:
			UseItemDefault(data);
			break;
		}
	}

	private void UseItemUserRename()
	{
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<ChangePlayerNamePanel>());
	}

	private void UseItemHeroRename()
	{
		PanelManager.ShowHeroChangeName(CoreBase.Game.User.CurrentCityId);
	}

	private void UseItemCityRename()
	{
		PanelManager.Instance.OpenPanel(typeof(ChangeTownNamePanel));
	}

	private void UseItemHeroSkin()
	{
		PanelManager.ShowHeroChangeView(CoreBase.Game.User.CurrentCityId);
	}

	private void UseItemUserAvatar()
	{
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<ChangePlayerAvatarPanel>());
	}

	private void UseItemHeroPointsClear()
	{
		PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouSureYouWantToResetHeroSkills, delegate
		{
			CoreBase.Server.Hero.ResetSkills(CoreBase.Game.User.CurrentCityId, false);
			PanelManager.Back();
		}, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
	}

	private void UseItemBookmarkIncreaseQuatity(BaseItem.UseItemData data)
	{
		// Added bookmarks are the item Value times the count. For example, Value 10 and Count 3
		// add 30, and the alert shows the current quantity plus 30. The alert opens before the
		// server call, and Result marks the use as done.
		int addedBookmarks = CoreBase.Game.Dictionary.Items[data.Item.Id].Value * data.Count;
		PanelManager.OpenAlertDialog(Language.Message.Attention, string.Format(Language.Message.NumberOfAvailableBookmarksIncreasedBy10NowYouCanSaveUpToNBookmarks, addedBookmarks, ((double)(CoreBase.Game.User.BookmarkQuantity + addedBookmarks)).FormatNumberWithSeparator()), PanelManager.Back, Language.Common.Close);
		CoreBase.Server.Item.UseItem(1, data.Item.Id, data.Count);
		data.Result = true;
	}

	private void UseItemCityInventoryIncrease(BaseItem.UseItemData data)
	{
		_inventoryIncrease = CoreBase.Game.Dictionary.Items[data.Item.Id].Value * data.Count;
		CoreBase.Server.Item.UseItem(1, data.Item.Id, data.Count);
		// Removing before adding keeps exactly one subscription, however often the item is used
		// before the server answers.
		CoreBase.Server.User.MaxArmorsUpdate -= MaxArmorsUpdateHandler;
		CoreBase.Server.User.MaxArmorsUpdate += MaxArmorsUpdateHandler;
		data.Result = true;
	}

	private void MaxArmorsUpdateHandler(int inventorySize)
	{
		// The handler unsubscribes itself, so each use shows one alert with the size the server
		// reported.
		CoreBase.Server.User.MaxArmorsUpdate -= MaxArmorsUpdateHandler;
		PanelManager.OpenAlertDialog(Language.Message.Attention, string.Format(Language.Message.NumberOfAvailableSlotsInInventorySuccessfullyExtendedForAnotherNowYouCanUseSlots, _inventoryIncrease, ((double)inventorySize).FormatNumberWithSeparator()), PanelManager.Back, Language.Common.Close);
	}

	private void UseItemAllianceRename()
	{
		// Without a clan, a join-clan message shows. With a role other than Viking or Elder, a
		// rights message shows. Otherwise the rename dialog opens.
		if (CoreBase.Game.User.Alliance == null)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ToApplyThisItemYouHaveToBeInClanAndBeItsLeader, PanelManager.Back, Language.Common.Close);
		}
		else if (CoreBase.Game.User.Alliance != null && CoreBase.Game.User.AllianceRole != AllianceMemberRoleType.Viking && CoreBase.Game.User.AllianceRole != AllianceMemberRoleType.Elder)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ToApplyThisItemHasRightOnlyClanLeader, PanelManager.Back, Language.Common.Close);
		}
		else
		{
			PanelData panelData = new PanelData();
			panelData.Set("caption", Language.Alliance_PlayerIn_ChangeName_Screen.Win_Name);
			PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceChangeNameDialog>(), panelData);
		}
	}

	private void UseItemAllianceUpdateGerb(BaseItem.UseItemData data)
	{
		// Same checks as the clan rename. On success the emblem editor opens with the clan's
		// current Gerb and saveGerb set.
		if (CoreBase.Game.User.Alliance == null)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ToApplyThisItemYouHaveToBeInClanAndBeItsLeader, PanelManager.Back, Language.Common.Close);
		}
		else if (CoreBase.Game.User.Alliance != null && CoreBase.Game.User.AllianceRole != AllianceMemberRoleType.Viking && CoreBase.Game.User.AllianceRole != AllianceMemberRoleType.Elder)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ToApplyThisItemHasRightOnlyClanLeader, PanelManager.Back, Language.Common.Close);
		}
		else
		{
			PanelData panelData = new PanelData();
			panelData.Set("caption", Language.Alliance_PlayerIn_Dialog.EditClanEmblem);
			panelData.Set("saveGerb", value: true);
			panelData.Set("gerb", CoreBase.Game.User.Alliance.Gerb);
			PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceCrestEditDialog>(), panelData);
		}
	}

	private void UseItemCityMoveRandom(BaseItem.UseItemData data)
	{
		// The city comes from the panel Data, not from the user's current city. If the move check
		// passes, the confirmation opens at once. Otherwise the relocation conditions dialog opens
		// first, and its callback shows the confirmation with isTransitWindowCreated set.
		int cityID = Data.CityId;
		int itemId = data.Item.Id;
		if (CoreBase.Game.CityManager.CheckCityMove(cityID))
		{
			ShowRelocateAlert(cityID, itemId);
			return;
		}
		PanelManager.OpenCityRelocationConditionsDialog(new Point(), delegate
		{
			ShowRelocateAlert(cityID, itemId, isTransitWindowCreated: true);
		});
	}

	private void ShowRelocateAlert(int cityId, int itemId, bool isTransitWindowCreated = false)
	{
		PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YourCityWillBeRelocatedToNewPlaceOnGlobalMapYouSureYouWantToProceedWithRelocating, delegate
		{
			// Back closes the alert, and a second Back closes the conditions dialog when one was
			// opened. The check then runs again. If it still fails, the conditions dialog reopens
			// and the cycle repeats; otherwise one item is used for that city.
			PanelManager.Back();
			if (isTransitWindowCreated)
			{
				PanelManager.Back();
			}
			if (!CoreBase.Game.CityManager.CheckCityMove(cityId))
			{
				PanelManager.OpenCityRelocationConditionsDialog(new Point(), delegate
				{
					ShowRelocateAlert(cityId, itemId, isTransitWindowCreated: true);
				});
			}
			else
			{
				CoreBase.Server.Item.UseItem(cityId, itemId, 1);
			}
		}, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
	}

	private void UseItemDefault(BaseItem.UseItemData data)
	{
		// Every other type is used on the panel's city with the chosen count and reported as done.
		CoreBase.Server.Item.UseItem(Data.CityId, data.Item.Id, data.Count);
		data.Result = true;
	}
}
