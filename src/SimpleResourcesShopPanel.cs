/*
 * Lists shop-usable items of one item type, taken from the "itemType" panel data, inside a
 * scrolling background. CreateControls sets the caption, builds the layout through three virtual
 * hooks that subclasses can override, and fills the list once. FillList filters the item
 * dictionary through GetResourceItems, sorts by real-money price and rebuilds the scroll while
 * keeping its drag position. Using an item sends a server request and subscribes to the plugin's
 * waiting event until a notification other than Begin arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleResourcesShopPanel : CaptionPanel
{
    private Scroll _scroll;
    private Braredex.Vikings.Server.API.Dictionary.ItemType _currentItemType;
    
    protected override void CreateControls()
    {
        base.CreateControls();
        
		_currentItemType = Data.Get<Braredex.Vikings.Server.API.Dictionary.ItemType>("itemType");
		// Only ResourceBuilding gets the materials caption; every other type, including time
		// resource items, gets the general one.
		if(_currentItemType == Braredex.Vikings.Server.API.Dictionary.ItemType.ResourceBuilding)
			Caption = Language.ItemsOfResourseReplenishment_Dialog.Win_Name_Materials;
		else
			Caption = Language.ItemsOfResourseReplenishment_Dialog.Win_Name;
		// Empty by default, so subclasses decide what goes above the background.
		AddTopContol(this);
        var bg = AddChild(new BackgroundControl());
		AddTopSpacing(bg);
        _scroll = bg.AddChild<Scroll>();
		AddBottomSpacing(bg);

        // FillList is called only here, so the list is not rebuilt after an item is used.
        FillList();
    }
	
	protected virtual void AddBottomSpacing(DynamicControl bg)
	{
		bg.AddChild(new VBottomBorderSpacingControl(12));
	}
	
	protected virtual void AddTopSpacing(DynamicControl bg)
	{
		bg.AddChild(new VBorderSpacingControl(16));
	}
	
	protected virtual void AddTopContol(DynamicControl bg)
	{
	}
	
    private void FillList()
    {
        // While a buyable item is still waiting for use, the rebuild is skipped and the existing
        // list stays.
        if (BuyableItem.WaitingForUse)
            return;

        var items = GetResourceItems(_currentItemType);

        // The drag offset is saved before the children are cleared and restored after Update, so
        // rebuilding doesn't jump back to the top.
        var scrollOffset = _scroll.DragAmount;

        _scroll.CleanChilds();
        
        foreach (var item in items)
        {
            var instance = new ResourceItem("GameItem");
            instance.SetItem(item);
            instance.UseClick += UseClickHandler;
            _scroll.AddChild(instance);
        }

        _scroll.Update();
        _scroll.ResetPosition(scrollOffset);
    }
    
    private void UseClickHandler(BaseItem.UseItemData data)
    {
		// Uses paid with money are ignored: nothing is sent and Result stays unset.
		if (data.Money)
			return;
        SoundManager.Instance.PlaySoundByName("apply_subject", string.Empty);

        CoreBase.Server.Item.UseItem(Data.CityId, data.Item.Id, data.Count);

        data.Result = true;
        // A new subscription is added for each use, and each handler removes itself on its first
        // notification that is not Begin.
        Server.BasePlugin.Waiting += WaitUseCommandHandler;
    }

    private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
    {
        // Begin notifications keep the handler subscribed; End or any other command type
        // unsubscribes it.
        if (command == CommandWaitingType.Begin)
            return;

        Server.BasePlugin.Waiting -= WaitUseCommandHandler;

        if (command != CommandWaitingType.End)
            return;
    }

    private List<DictionaryInfo.Item> GetResourceItems(Braredex.Vikings.Server.API.Dictionary.ItemType type)
    {
        var items = new List<DictionaryInfo.Item>();

        foreach (var pair in CoreBase.Game.Dictionary.Items)
        {
            // An item is kept only when its type matches, it is usable in the shop, and, if it is
            // Premium, the user already owns its id.
            if (pair.Value.Type != type)
                continue;

            if (!pair.Value.IsUseShop)
                continue;
            
            if(pair.Value.AccessType == Braredex.Vikings.Server.API.Dictionary.ItemAccessTypes.Premium && CoreBase.Game.User.Items.ContainsKey(pair.Value.Id) == false)
                continue;
            
            items.Add(pair.Value);
        }
        
        // Ascending by RealMoney: for prices 50 and 120 the comparison gives -70, so the 50 item
        // comes first.
        items.Sort((it1, it2) => it1.RealMoney - it2.RealMoney);

        return items;
    }
	
	/// <summary>
	/// Maps the five resource types to their Time item types, and anything else to ItemType.None.
	/// </summary>
	private static Braredex.Vikings.Server.API.Dictionary.ItemType ConvertToItemType(Braredex.Vikings.Server.API.Dictionary.ResourceType resourceType)
    {
        switch (resourceType)
        {
            case  Braredex.Vikings.Server.API.Dictionary.ResourceType.Food:
                return Braredex.Vikings.Server.API.Dictionary.ItemType.TimeFood;

            case  Braredex.Vikings.Server.API.Dictionary.ResourceType.Gold:
                return Braredex.Vikings.Server.API.Dictionary.ItemType.TimeGold;
            
            case  Braredex.Vikings.Server.API.Dictionary.ResourceType.Iron:
                return Braredex.Vikings.Server.API.Dictionary.ItemType.TimeIron;
            
            case  Braredex.Vikings.Server.API.Dictionary.ResourceType.Wood:
                return Braredex.Vikings.Server.API.Dictionary.ItemType.TimeWood;
            
            case  Braredex.Vikings.Server.API.Dictionary.ResourceType.Tar:
                return Braredex.Vikings.Server.API.Dictionary.ItemType.TimeTar;
        }
        return Braredex.Vikings.Server.API.Dictionary.ItemType.None;
    }
    
    /// <summary>
    /// The reverse of ConvertToItemType for the same five pairs; any other item type maps to
    /// ResourceType.None.
    /// </summary>
    private static Braredex.Vikings.Server.API.Dictionary.ResourceType ConvertToResourceType(Braredex.Vikings.Server.API.Dictionary.ItemType itemType)
    {
        switch (itemType)
        {
            case  Braredex.Vikings.Server.API.Dictionary.ItemType.TimeFood:
                return Braredex.Vikings.Server.API.Dictionary.ResourceType.Food;
            
            case  Braredex.Vikings.Server.API.Dictionary.ItemType.TimeGold:
                return Braredex.Vikings.Server.API.Dictionary.ResourceType.Gold;
            
            case  Braredex.Vikings.Server.API.Dictionary.ItemType.TimeIron:
                return Braredex.Vikings.Server.API.Dictionary.ResourceType.Iron;
            
            case  Braredex.Vikings.Server.API.Dictionary.ItemType.TimeWood:
                return Braredex.Vikings.Server.API.Dictionary.ResourceType.Wood;
            
            case  Braredex.Vikings.Server.API.Dictionary.ItemType.TimeTar:
                return Braredex.Vikings.Server.API.Dictionary.ResourceType.Tar;
        }
        return Braredex.Vikings.Server.API.Dictionary.ResourceType.None;
    }
}
