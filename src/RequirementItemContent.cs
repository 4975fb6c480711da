/*
 * Shows a list of items of one type so the user can obtain a required item, and goes back once
 * enough of it is held. CreateControls builds the list and subscribes to item changes, and Clean
 * unsubscribes. RebuildItems hides the old controls and clears them, then FillItems adds new ones,
 * all inside a locked update.
 */
using System;
using System.Collections.Generic;
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;

public class RequirementItemContent : VerticalDynamicContent
{
	/// <summary>
	/// Resolved at construction; it adds the spacing above the list.
	/// </summary>
	protected IRequirementItemContentHelper requirementItemContentHelper;
	
	public RequirementItemContent() : base("EmptyControlWithBackground")
    {
        _layoutType = LayoutType.Vertical;
       	requirementItemContentHelper = IoCSetup.Resolve<IRequirementItemContentHelper>();
    }

    protected ListBox List { get; set; }

    public void RebuildItems(ItemGroup group)
    {
        // Updates stay locked while the list is rebuilt, and scrolling then resets to the top.
        LockUpdate(true);
        HideAll();
        List.CleanChilds();
        FillItems();
        LockUpdate(false);
        List.ScrollToPosition(0);
    }

    public override void Clean()
    {
        CoreBase.Game.ItemManager.ItemsChanged -= ItemsChangedHandler;
        List.CleanChilds();
        base.Clean();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

		requirementItemContentHelper.AddUpSpacing(this);
		
        List = AddChild<ListBox>();
        List.DecelerationAmount = 0.79f;
        List.ListDirection = UIListBox.ListDirection.TopToBottom;
        List.Anchor = HorizontalAnchor.Center;
        CoreBase.Game.ItemManager.ItemsChanged += ItemsChangedHandler;
    }

    private void ItemsChangedHandler(UpdateTypes type, List<int> list)
    {
        // A required quantity of -1 turns off the automatic return. Example: with 5 required and
        // the user holding 5 of the item, the panel goes back.
        var quantity = Data.Get<int>("requiredQuantity");
        if(quantity == -1)
            return;

        var itemId = Data.Get<int>("requiredItemId");
        var userItem = DataHelper.GetUserItem(itemId);
        if(userItem == null)
            return;

        if(userItem.Count >= quantity)
            PanelManager.Back();
    }

    protected virtual void FillItems()
    {
        List.AllowScroll = true;
        var type = Data.Get<ItemType>("itemType");
        var items = new List<Item>();
        foreach (var kvPair in CoreBase.Game.Dictionary.Items)
        {
            if (kvPair.Value.Type != type)
                continue;
			
            items.Add(kvPair.Value);
        }
        // Ascending by SortId.
        items.Sort((def1, def2) => def1.SortId - def2.SortId);
        for (var i = 0; i < items.Count; i++)
        {
            var item = items[i];
            if (DataHelper.GetUserItem(item.Id) == null &&
                item.AccessType == ItemAccessTypes.Unlockable)
                continue;

            var control = new ShopItem("GameItem");
            List.AddChild(control);
            control.SetItem(item);
            control.LoadImage();
        }
    }

    /// <summary>
    /// Clears each ShopItem's item; controls of other types are only hidden.
    /// </summary>
    protected virtual void HideAll()
    {
        for (var i = 0; i < List.ChildCount; i++)
        {
            var control = List.GetChild(i);
            control.Visible = false;

            var item = control as ShopItem;
            if (item != null)
                item.SetItem(null);
        }
    }
}
