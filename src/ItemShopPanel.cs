/*
 * Item shop window with two top tabs, for the store and for the user's own items, and a row of
 * item-group tabs. Each tab change stores the choice in panel data under shopTab or groupTab and
 * rebuilds the item content. Reset restores both tabs from that data; when an itemType is given,
 * it first picks the group tab that holds that item. GetCurrentGroup and SetItemGroup share one
 * index mapping: 0 Premium, 1 Useful, 2 Forging, 3 Battle, 4 Doom.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class ItemShopPanel : CaptionPanel
{
    private Tabs _shopTabs;
    private ItemTabsContainer _tabsContainer;
    private ItemShopContent _itemShopContent;

    public ItemShopPanel()
    {
        
    }

    protected virtual void AddTabsSeparator()
    {
        AddChild(new VBorderSpacingControl(1));
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.Items_Store_Dialog.WindowName;

        DontCleanPanel = true;

        _shopTabs = IoCSetup.Resolve<Tabs>("ItemShop/Tab", "TabControl");
        _shopTabs.IsHorizontal = true;
        _shopTabs.TabClicked += ShopTabClickedHandler;

        AddChild(_shopTabs);

        _shopTabs.AddTab("ItemShop/TabLeft").Text = Language.Items_Store_Dialog.Tab_ItemsStore;
        _shopTabs.AddTab("ItemShop/TabRight").Text = Language.Items_Store_Dialog.Tab_MyItems;

        _tabsContainer = new ItemTabsContainer();

        _tabsContainer.SelectedTabChanged += GroupTabClickedHandler;

        AddChild(_tabsContainer);

        AddTabsSeparator();

        _itemShopContent = IoCSetup.Resolve<ItemShopContent>();

        _itemShopContent.CloseItemShop += CloseItemShopHandler;

        AddChild(_itemShopContent);

        // The opener's tab choices are applied only when it supplied them.
        if (Data.Contain("shopTab"))
        {
            _shopTabs.SelectedTab = Data.Get<int>("shopTab");
        }

        if (Data.Contain("groupTab"))
        {
            _tabsContainer.GroupTabs.SelectedTab = Data.Get<int>("groupTab");
        }
    }

    private void CloseItemShopHandler()
    {
        if (_itemShopContent != null)
        {
            // Detaches before navigating back so this handler is not invoked again on this panel.
            _itemShopContent.CloseItemShop -= CloseItemShopHandler;
        }

        PanelManager.Back();
    }

    protected override void Reset()
    {
        base.Reset();

        _shopTabs.SelectedTab = Data.Get<int>("shopTab");

        // SetItemGroup may overwrite groupTab from itemType, so it runs before the default of 0 is
        // filled in and before the group tab is applied.
        SetItemGroup();

        if (!Data.Contain("groupTab"))
        {
            Data.Set("groupTab", 0);

        }

        _tabsContainer.GroupTabs.SelectedTab = Data.Get<int>("groupTab");

        // A forced rebuild happens only here; tab clicks rebuild without forcing.
        RebuildItems(true);
    }

    private void ShopTabClickedHandler(int tab)
    {
        _shopTabs.SelectedTab = tab;

        Data.Set("shopTab", tab);

        SoundManager.Instance.PlaySoundByName("click_base", false,string.Empty);

        RebuildItems();
    }

    public void GroupTabClickedHandler(int tab)
    {
        _tabsContainer.GroupTabs.SelectedTab = tab;

        Data.Set("groupTab", tab);

        SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);

        RebuildItems();
    }

    private ItemGroup GetCurrentGroup()
    {
        switch (_tabsContainer.GroupTabs.SelectedTab)
        {
            case 0:
                return ItemGroup.Premium;
            case 1:
                return ItemGroup.Useful;
            case 2:
                return ItemGroup.Forging;
            case 3:
                return ItemGroup.Battle;
            case 4:
                return ItemGroup.Doom;
            // Any other index maps to Undefined.
            default:
                return ItemGroup.Undefined;
        }
    }

    private void SetItemGroup()
    {
        ItemType type = Data.Get<ItemType>("itemType");

        if (type == ItemType.Undefined)
        {
            return;
        }

        DictionaryInfo.Item info = DataHelper.GetItemInfo(type);

        if (info == null)
        {
            return;
        }

        // Premium, and any group not listed below, keep tab 0.
        int tab = 0;

        switch (info.ItemGroup)
        {
            case ItemGroup.Useful:
                tab = 1;
                break;
            case ItemGroup.Forging:
                tab = 2;
                break;
            case ItemGroup.Battle:
                tab = 3;
                break;
            case ItemGroup.Doom:
                tab = 4;
                break;
        }

        // Written even when the tab is 0, replacing any groupTab already in the data.
        Data.Set("groupTab", tab);
    }

    private void RebuildItems(bool forceRebuild = false)
    {
        // Tab index 1 is the My Items tab, so true asks for the user's own items.
        _itemShopContent.RebuildItems(_shopTabs.SelectedTab == 1, GetCurrentGroup(), forceRebuild);
    }
}
