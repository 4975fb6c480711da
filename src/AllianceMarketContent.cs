/*
 * Market variant of the alliance catalogue list: it fills rows from the user's alliance market
 * items with a nonzero count, looked up in the item dictionary, and listens for alliance item
 * changes to rebuild the list. Subscription happens after the base layout is built and is removed
 * in Clean before the base cleanup.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

public class AllianceMarketContent : AllianceCatalogContent
{
    public AllianceMarketContent() : base()
    {
        _layoutType = LayoutType.Vertical;
        _substate = (int)AllianceMarketPage.Market;
    }

    public override void Clean()
    {
        CoreBase.Game.AllianceManager.AllianceItemsChanged -= AllianceItemsChangedHandler;
        base.Clean();
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        CoreBase.Game.AllianceManager.AllianceItemsChanged += AllianceItemsChangedHandler;
    }

    protected virtual void ItemsChangedHandler(UpdateTypes type, List<int> list)
    {
        var count = 0;
        foreach (var item in CoreBase.Game.User.AllianceMarketItems)
        {
            if (item.Value.Count == 0) continue;
            ++count;
        }
        _messageSpacing.Visible = count == 0;
        _allianceMarketEmptyBlock.Visible = count == 0;
        _list.AllowScroll = count > 0;
        if (_allianceMarketEmptyBlock.Visible)
        {
            RectChanged();
        }
    }

    protected override void FillShopItems()
    {
        _messageSpacing.Visible = false;
        _allianceMarketEmptyBlock.Visible = false;
        _list.AllowScroll = true;
        var count = 0;
        var list = new List<DictionaryInfo.Item>();
        var groupType = default(ItemGroup);
        foreach (var item in CoreBase.Game.User.AllianceMarketItems)
        {
            if (item.Value.Count == 0) continue;
            // Market entries without a dictionary definition are skipped.
            DictionaryInfo.Item definition;
            if (!CoreBase.Game.Dictionary.Items.TryGetValue(item.Key, out definition))
            {
                continue;
            }
            list.Add(definition);
        }
        // Sorted only by SortId, so a new separator appears each time the group differs from the
        // previous row's group.
        list.Sort((DictionaryInfo.Item def1, DictionaryInfo.Item def2) => { return def1.SortId - def2.SortId; });
        for (int i = 0; i < list.Count; i++)
        {
            var item = list[i];
            if (groupType != list[i].ItemGroup)
            {
                groupType = list[i].ItemGroup;
                var border = new AllianceMarketSeparatorBlock(groupType);
                border.Visible = true;
                _list.AddChild(border);
                _list.AddChild(new VBorderSpacingControl(3));
            }
            var shopItem = IoCSetup.Resolve<AllianceMarketItem>(_substate);

            shopItem.Visible = true;
            _list.AddChild(shopItem);
            shopItem.SetItem(item);
            count++;
        }
        // This pass sets the empty state itself from the number of rows added.
        _messageSpacing.Visible = count == 0;
        _allianceMarketEmptyBlock.Visible = count == 0;
        _list.AllowScroll = count > 0;
        if (_allianceMarketEmptyBlock.Visible)
        {
            RectChanged();
        }
    }

    /// <summary>
    /// Only the first changed id is checked; when its count reaches zero the list is rebuilt while
    /// keeping the scroll position. Example: id 7 dropping to 0 clears the rows, re-adds the spacer
    /// and empty block, refills, then restores and erases the saved position.
    /// </summary>
    private void AllianceItemsChangedHandler(List<int> list)
    {
        if (list.Count == 0) return;
        var definitionId = list[0];
        if (CoreBase.Game.User.AllianceMarketItems[definitionId].Count == 0)
        {
            _list.SavePosition(string.Empty);
            // CleanChilds drops the spacer and empty block too, so they are re-added before the
            // rows to keep them on top.
            _list.CleanChilds();
            _list.AddChild(_messageSpacing);
            _list.AddChild(_allianceMarketEmptyBlock);
            FillShopItems();
            _list.RestorePosition(string.Empty);
            _list.ErasePosition(string.Empty);
        }
    }
}
