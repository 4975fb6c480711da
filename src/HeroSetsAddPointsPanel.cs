/*
 * Shows the items that add hero set points for the set whose id comes from panel data under
 * "setId", with the item that best fits the missing points placed first. CreateControls builds the
 * layout, fills the scroll and then subscribes to HeroSetPointsChanged. Each change either closes
 * the panel once the set's required points are reached or rebuilds the list. Using an item sends a
 * server request and subscribes to BasePlugin.Waiting until the command ends, and Clean removes
 * both subscriptions and clears the cached item state.
 */
using System.Collections.Generic;
using EZData;
using Braredex.Vikings.Server.API;
using Server;
using UnityEngine;

public class HeroSetsAddPointsPanel : CaptionPanel
{
    private DictionaryInfo.Item _item;
    /// <summary>
    /// Item last chosen by DataHelper.FindSuitableItem; FillList compares the new pick against it
    /// so the scroll is rebuilt only when the suggestion changes.
    /// </summary>
    private DictionaryInfo.Item _suitableItem;
    /// <summary>
    /// Built on the first FillList and reused by every later refresh.
    /// </summary>
    private List<DictionaryInfo.Item> _itemList;
    private BackgroundControl _background;
    private Scroll _scroll;

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.HeroManager.HeroSetPointsChanged -= HeroSetPointsChangedHandler;
        BasePlugin.Waiting -= WaitUseCommandHandler;
        _suitableItem = null;
        _item = null;
        _itemList = null;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        int setId = Data.Get<int>("setId");
        Caption = string.Format(Language.SetHero.OpeningSlotCaption, setId);
        
        _background = new BackgroundControl();
        AddChild(_background);
        
        _background.AddChild(new VBorderSpacingControl(14));
        _background.AddChild<HeroPointsForSetBarControl>();
        _background.AddChild(new VBorderSpacingControl(6));
        
        _scroll = _background.AddChild<Scroll>();
        
        _background.AddChild(new VBottomBorderSpacingControl(12));
        
        FillList();

        CoreBase.Game.HeroManager.HeroSetPointsChanged += HeroSetPointsChangedHandler;
    }

    private void FillList()
    {
        if (_itemList == null)
        {
            _itemList = GetPointsForSetItems();
        }

        Data.HeroData hero = CoreBase.Game.User.CurrentCity.Hero;
        var heroSets = CoreBase.Game.Dictionary.HeroSets;

        int setId = Data.Get<int>("setId");
        
        // Points still missing for the set, for example RequeredPoints 500 and SetsPoints 320 give
        // 180; the suitable item is picked against this amount.
        float pointsToNeedForNextLevel = heroSets[setId].RequeredPoints - hero.SetsPoints;

        var item = DataHelper.FindSuitableItem(_itemList, pointsToNeedForNextLevel);

        // если предложение о подходящем предмете не изменилось, ничего не делаем
        if (_suitableItem == item)
        {
            // On the first fill with no suitable item, both values are null, so the method returns
            // here and the scroll stays empty.
            return;
        }

        _suitableItem = item;

        _scroll.CleanChilds();

        var newList = new List<DictionaryInfo.Item>();

        // add down cards
        for (int i = 0; i < _itemList.Count; i++)
        {
            // Inserting at index 0 reverses the order, so lower-valued items appear in reverse of
            // their _itemList order; items whose Value equals the suitable item's are left out,
            // apart from the suitable item itself.
            if (_itemList[i].Value < _suitableItem.Value)
            {
                newList.Insert(0, _itemList[i]);
            }
        }

        // add upper cards
        for (var i = _itemList.Count - 1; i >= 0; i--)
        {
            if (_itemList[i].Value > _suitableItem.Value)
            {
                newList.Insert(newList.Count, _itemList[i]);
            }
        }

        // the suitable item goes to the top of the list
        newList.Insert(0, _suitableItem);

        // Example: _itemList values 10, 50, 100, 200 with 100 as the suitable item become 100, 50,
        // 10, 200; each row gets a spacer above it, and its image loads after it is added.
        foreach (DictionaryInfo.Item itemData in newList)
        {
            ResourceItem resourceItem = new ResourceItem("GameItem");
            resourceItem.SetItem(itemData);
            // Every row shares one use handler, which reads the chosen item from the click data.
            resourceItem.UseClick += ItemOnUseClick;

            _scroll.AddChild(new SpacingControl(0, 3));
            _scroll.AddChild(resourceItem);

            resourceItem.LoadImage();
        }

        _scroll.Update();
    }

    private List<DictionaryInfo.Item> GetPointsForSetItems()
    {
        var itemList = new List<DictionaryInfo.Item>();

        foreach (KeyValuePair<int, DictionaryInfo.Item> entry in CoreBase.Game.Dictionary.Items)
        {
            // Points for sets
            if (entry.Value.Type == Braredex.Vikings.Server.API.Dictionary.ItemType.ItHeroSetPoints)
            {
                itemList.Add(entry.Value);
            }
        }

        return itemList;
    }

    private void HeroSetPointsChangedHandler()
    {
        int setId = Data.Get<int>("setId");

        Data.HeroData hero = CoreBase.Game.User.CurrentCity.Hero;
        var heroSets = CoreBase.Game.Dictionary.HeroSets;

        // Once the hero has the required points the panel goes back; otherwise FillList runs again
        // and returns early if the suggestion is the same.
        if (heroSets[setId].RequeredPoints <= hero.SetsPoints)
        {
            PanelManager.Back();
        }
        else
        {
            FillList();
        }
    }

    private void ItemOnUseClick(BaseItem.UseItemData data)
    {
        // Money uses are not handled here, and data.Result is left untouched.
        if (data.Money)
        {
            return;
        }

        SoundManager.Instance.PlaySoundByName("apply_subject");

        _item = data.Item;

        CoreBase.Server.Item.UseItem(CoreBase.Game.User.CurrentCity.Id, _item.Id, data.Count);

        // Subscribed only after the request is sent; the handler removes itself when the command
        // finishes.
        BasePlugin.Waiting += WaitUseCommandHandler;

        data.Result = true;
    }

    private void WaitUseCommandHandler(string v1, CommandWaitingType type, int error)
    {
        // Only the start notification is ignored; any other type, whatever the error code, logs
        // the pending item if there is one, clears it and unsubscribes.
        if (type == CommandWaitingType.Started)
        {
            return;
        }

        if (_item != null)
        {
            CoreBase.Log(string.Format("Item used: '{0}'", _item.Name));
        }

        _item = null;
        BasePlugin.Waiting -= WaitUseCommandHandler;
    }
}
