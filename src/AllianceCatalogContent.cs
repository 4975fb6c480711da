/*
 * Builds a scrolling list of alliance catalogue items: every dictionary item flagged as in the
 * alliance catalogue is collected, sorted by group and sort order, and added to a ListBox with a
 * separator before each new group. CreateControls lays out spacing, top bar and list, subscribes
 * to alliance changes and fills the list; Clean removes the subscription and returns list children
 * to the pool. When nothing qualifies, a hidden spacer and an empty-state block are shown instead,
 * and RectChanged sizes the spacer so the block sits centred.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

public class AllianceCatalogContent : VerticalDynamicContent
{
    protected ListBox _list;
    /// <summary>
    /// An AllianceMarketPage value stored as int; it picks the empty-state text and is passed to
    /// the top bar and to each resolved AllianceMarketItem.
    /// </summary>
    protected int _substate;
    protected int _excludeHeight;
    protected SpacingControl _messageSpacing;
    protected AllianceMarketEmptyBlock _allianceMarketEmptyBlock;
    private AllianceMarketTopBarBlock _topBar;

    public AllianceCatalogContent() : base("EmptyControlWithBackground", 768)
    {
        _layoutType = LayoutType.Vertical;
        _substate = (int)AllianceMarketPage.Catalogue;
    }

    public override void Clean()
    {
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
        SaveItemsToPool();
        base.Clean();
    }

    private void SaveItemsToPool()
    {
        _list.AddChildsToPool<BaseItem>();
        _list.CleanChilds();
    }

    protected virtual void AddTopSpacing()
    {
        AddChild(new VBorderSpacingControl(13));
        _excludeHeight += GetChild(ChildCount - 1).PreferableSize.Y;
    }
    protected virtual void AddBottomSpacing()
    {
        AddChild(new VBottomBorderSpacingControl(12));
        _excludeHeight += GetChild(ChildCount - 1).PreferableSize.Y;
    }
    protected virtual void AddTopBarSpacing()
    {
        AddChild(new VBorderSpacingControl(2));
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddTopSpacing();
        _topBar = new AllianceMarketTopBarBlock(_substate);
        AddChild(_topBar);
        AddTopBarSpacing();

        _list = AddChild<ListBox>();
        _list.ItemVisibleChanged += ItemVisibleChangedHandler;
        _list.DisableInvisibleItems = true;

        // Added to the list before the empty block so it sits above it; RectChanged sets its
        // height to push the block down.
        _messageSpacing = new SpacingControl(1, 1);
        _list.AddChild(_messageSpacing);
        _messageSpacing.Visible = false;

        // When _substate is zero the block gets the message about procuring from the catalogue and
        // a prefab path; otherwise it gets the no-items message and an empty prefab path.
        _allianceMarketEmptyBlock = new AllianceMarketEmptyBlock(_substate == 0
            ? Language.ClanStore_Dialog.AtTheMomentThereAreNoAvailableItemsButYouCanProcureThemFromTheItemCatalogue
            : Language.ClanStore_Dialog.NoItemsAvailableAtTheMoment
            , _substate == 0 ? "AlliancePanel/AllianceMarket/AllianceMarketEmptyBlock" : string.Empty);
        _allianceMarketEmptyBlock.IsFlexibleHeight = true;
        _list.AddChild(_allianceMarketEmptyBlock);
        _allianceMarketEmptyBlock.Visible = false;

        AddBottomSpacing();

        _list.DecelerationAmount = 0.7f;
        _list.ListDirection = UIListBox.ListDirection.TopToBottom;
        _list.Anchor = HorizontalAnchor.Center;

        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;
        FillShopItems();
        ItemsChangedHandler();
    }

    protected virtual void ItemsChangedHandler()
    {
        var count = 0;
        foreach (var item in CoreBase.Game.Dictionary.Items)
        {
            if (item.Value.IsInAllianceCatalog == false) continue;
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

    protected virtual void FillShopItems()
    {
        _messageSpacing.Visible = false;
        _allianceMarketEmptyBlock.Visible = false;
        _list.AllowScroll = true;
        var count = 0;
        var list = new List<DictionaryInfo.Item>();
        // Starts at the enum default, so a first item whose group equals that default gets no
        // separator; every later group switch adds a separator and a small spacer.
        var groupType = default(ItemGroup);
        foreach (var item in CoreBase.Game.Dictionary.Items)
        {
            if (item.Value.IsInAllianceCatalog == false) continue;
            list.Add(item.Value);
        }
        // Items of one group end up next to each other, which the single pass below relies on to
        // emit one separator per group.
        list.Sort(CompareDefinitionItems);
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
    }

    protected override void RectChanged()
    {
        base.RectChanged();
        if (!_allianceMarketEmptyBlock.Visible) return;
        var reallySize = _allianceMarketEmptyBlock.PreferableSize;

        // Example: height 600 and _excludeHeight 40 give 560 / 2 = 280; a block 200 high then
        // leaves 280 - 100 = 180 for the spacer, centring the block in the free space.
        var freeSpace = this.UIWidget.height - _excludeHeight;
        freeSpace /= 2;
        freeSpace -= reallySize.Y / 2;

        _messageSpacing.Size.Y = freeSpace;
    }

    private void AllianceChangedHandler(UpdateTypes v)
    {
        // A Remove update closes every open panel, not only this one.
        if (v == UpdateTypes.Remove)
        {
            PanelManager.CloseAll();
        }
    }

    private void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
    {
        // Separators and spacers are not BaseItem and are ignored; only becoming visible triggers
        // LoadImage, hiding does nothing.
        var item = control as BaseItem;
        if (item == null) return;

        if (isVisible)
        {
            item.LoadImage();
        }
    }

    private static int CompareDefinitionItems(DictionaryInfo.Item def1, DictionaryInfo.Item def2)
    {
        // Groups sort by descending numeric value (group 2 before group 1, since 1 - 2 is
        // negative), then by ascending SortId within a group (SortId 3 before 5).
        return def1.ItemGroup != def2.ItemGroup
            ? (int)def2.ItemGroup - (int)def1.ItemGroup
            : def1.SortId - def2.SortId;
    }
}
