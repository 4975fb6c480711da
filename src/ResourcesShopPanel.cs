/*
 * Offers shop items that cover a city's resource shortfall. It works in one of two modes, chosen
 * by what its Data holds: an "obtainsList" map from units to recovery costs, or a single "obtains"
 * with a "count" and an optional "costBonus". CreateControls builds the layout, then calls
 * UpdateData, which closes the panel once stock covers the need, and then FillList, which puts the
 * best item for each short resource ahead of the other candidates. Using an item waits for the
 * server command to end before re-marking the suitable row, and a change to this city re-runs
 * UpdateData. When the need is met, the selection is written back as "selectedUnits" before going
 * back.
 */
using System.Collections.Generic;
using System.Linq;
using DictionaryInfo;
using EZData;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

/// <summary>
/// Subclasses supply the top spacings and may override the gap after the scroll; the layout order
/// and all shop logic live here.
/// </summary>
public abstract class ResourcesShopPanel : CaptionPanel
{
    /// <summary>
    /// Holds one ResourceItem row per offered item; FillList rebuilds its children and
    /// UpdateSuitable re-marks them in place.
    /// </summary>
    private Scroll _scroll;

    protected abstract void TopSpacing();
    protected abstract void BackgroundTopSpacing(DynamicControl control);

    protected ResourcesShopPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Subscribed here and removed in Clean; without that removal the handler would keep
        // running UpdateData for a closed panel.
        CoreBase.Game.CityManager.CityChanged += CityChangedHandler;

        Caption = Language.ItemsOfResourseReplenishment_Dialog.Win_Name;

        // The hooks run in layout order: TopSpacing before the background is added, and
        // BackgroundTopSpacing before the background's first child, so whatever they add sits
        // above the resource block.
        TopSpacing();

        var background = AddChild(new BackgroundControl());

        BackgroundTopSpacing(background);

        background.AddChild(new RequiredResourcesBlock());
        _scroll = background.AddChild<Scroll>();
        AddAfterScrollSpacing(background);

        // UpdateData may already call PanelManager.Back when nothing is missing; FillList still
        // runs afterwards and builds the rows.
        UpdateData();
        FillList();
    }

    /// <summary>
    /// Passes the selection back before closing. In list mode the unit to count map goes to
    /// BuildingPanel's Data whenever PreviousData exists, without checking stock. In single mode
    /// the count goes to PreviousData only when GetUpgradeProblems reports no remaining prices.
    /// Every path ends in base.Back.
    /// </summary>
    public override bool Back()
    {
        if (Data.Contain("obtainsList"))
        {
            var obtainsList = Data.Get<Dictionary<UnitId, DictionaryInfo.RecoveryUnitObtainsData>>("obtainsList");
            // An empty list carries no selection to pass back.
            if (obtainsList.Count == 0)
            {
                return base.Back();
            }
            if (PanelManager.Instance.PreviousData != null)
            {
                var dic = new Dictionary<UnitId, int>();

                foreach (var recoveryUnitObtainsData in obtainsList)
                {
                    dic.Add(recoveryUnitObtainsData.Key, recoveryUnitObtainsData.Value.Count);
                }

                PanelManager.Instance.GetPanel<BuildingPanel>().Data.Set("selectedUnits", dic);
            }
        }

        if (Data.Contain("obtains") && Data.Contain("count"))
        {
            // A missing "costBonus" defaults to 1, the same default UpdateData, GetSuitableItem
            // and GetItems use.
            float costBonus = Data.Contain("costBonus") ? Data.Get<float>("costBonus") : 1f;
            var condition = DataHelper.GetUpgradeProblems(Data.CityId, Data.Get<Obtains>("obtains"), Data.Get<int>("count"), costBonus);

            if (condition == null || condition.Prices.Count == 0)
            {
                if (PanelManager.Instance.PreviousData == null)
                {
                    return base.Back();
                }

                var selectedUnits = Data.Get<int>("count");
                PanelManager.Instance.PreviousData.Set("selectedUnits", selectedUnits);
            }
        }

        return base.Back();
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.CityManager.CityChanged -= CityChangedHandler;
    }

    /// <summary>
    /// Events for other cities are ignored, and only UpdateData runs, so the rows themselves are
    /// not rebuilt here.
    /// </summary>
    private void CityChangedHandler(int cityId)
    {
        if (Data.CityId != cityId)
        {
            return;
        }
        UpdateData();
    }

    /// <summary>
    /// Closes the panel once the city's stock covers the need. List mode sums each resource across
    /// all units and stops at the first running total above stock. Single mode asks
    /// GetUpgradeProblems whether any price remains.
    /// </summary>
    private void UpdateData()
    {
        if (Data.Contain("obtainsList"))
        {
            var obtainsList = Data.Get<Dictionary<UnitId, RecoveryUnitObtainsData>>("obtainsList");
            if (obtainsList.Count == 0)
            {
                PanelManager.Back();
                return;
            }

            bool needToBuyResources = false;
            var totalResources = new Dictionary<ResourceType, long>();
            foreach (var recoveryUnitObtainsData in obtainsList)
            {
                foreach (var resource in recoveryUnitObtainsData.Value.Resources)
                {
                    if (totalResources.ContainsKey(resource.Key))
                    {
                        totalResources[resource.Key] += resource.Value;
                    }
                    else
                    {
                        totalResources.Add(resource.Key, resource.Value);
                    }

                    // The test uses the running total. For example, two units needing 300 wood
                    // each against 500 in stock pass on the first unit (300) and fail on the
                    // second (600).
                    if (totalResources[resource.Key] <= DataHelper.GetResourceCount(resource.Key, Data.CityId))
                    {
                        continue;
                    }

                    needToBuyResources = true;
                    break;
                }

                if (needToBuyResources)
                {
                    break;
                }
            }

            // No shortfall was found, so the unit to count map goes to BuildingPanel, as in Back,
            // before closing.
            if (!needToBuyResources)
            {
                if (PanelManager.Instance.PreviousData != null)
                {
                    var dic = new Dictionary<UnitId, int>();

                    foreach (var recoveryUnitObtainsData in obtainsList)
                    {
                        dic.Add(recoveryUnitObtainsData.Key, recoveryUnitObtainsData.Value.Count);
                    }

                    PanelManager.Instance.GetPanel<BuildingPanel>().Data.Set("selectedUnits", dic);
                }
                PanelManager.Back();
                return;
            }
        }
        if (Data.Contain("obtains") && Data.Contain("count"))
        {
            float costBonus = Data.Contain("costBonus") ? Data.Get<float>("costBonus") : 1f;
            var condition = DataHelper.GetUpgradeProblems(Data.CityId, Data.Get<Obtains>("obtains"), Data.Get<int>("count"), costBonus);

            // Any remaining price, of whatever type, keeps the panel open.
            if (condition != null && condition.Prices.Count != 0)
            {
                return;
            }
            if (PanelManager.Instance.PreviousData != null)
            {
                var selectedUnits = Data.Get<int>("count");
                PanelManager.Instance.PreviousData.Set("selectedUnits", selectedUnits);
            }
            PanelManager.Back();
        }
    }

    /// <summary>
    /// Re-marks the existing rows after an item was used. Premium rows lose their buy-and-use
    /// button and price. Only the row whose item equals GetSuitableItem's result is selected and
    /// marked, so a null result leaves every row unmarked.
    /// </summary>
    private void UpdateSuitable()
    {
        var resources = _scroll.GetChilds<ResourceItem>();
        var suitableItem = GetSuitableItem();

        foreach (var resource in resources)
        {
            if (resource.Item.AccessType == ItemAccessTypes.Premium)
            {
                resource.BuyAndUseButtonVisible = false;
                resource.PriceVisible = false;
            }
            if (resource.Item == suitableItem)
            {
                resource.Selected = true;
                resource.SuitableMarkVisible = true;
            }
            else
            {
                resource.Selected = false;
                resource.SuitableMarkVisible = false;
            }
        }
    }

    /// <summary>
    /// Picks the single item to highlight: FindSuitableItem's choice for the first resource found
    /// short. List mode sums resources across units as UpdateData does and returns at the first
    /// shortfall whose resource maps to an item type. Single mode takes the first resource price
    /// with a mapped type. It returns null when nothing qualifies.
    /// </summary>
    private DictionaryInfo.Item GetSuitableItem()
    {
        var newItemList = new List<DictionaryInfo.Item>();
        var oldItemList = new List<DictionaryInfo.Item>();

        if (Data.Contain("obtainsList"))
        {
            var obtainsList = Data.Get<System.Collections.Generic.Dictionary<UnitId, DictionaryInfo.RecoveryUnitObtainsData>>("obtainsList");
            if (obtainsList.Count == 0)
            {
                PanelManager.Back();
                return null;
            }

            var totalResources = new Dictionary<ResourceType, long>();
            foreach (var recoveryUnitObtainsData in obtainsList)
            {
                foreach (var resource in recoveryUnitObtainsData.Value.Resources)
                {
                    if (totalResources.ContainsKey(resource.Key))
                    {
                        totalResources[resource.Key] += resource.Value;
                    }
                    else
                    {
                        totalResources.Add(resource.Key, resource.Value);
                    }

                    if (totalResources[resource.Key] <= DataHelper.GetResourceCount(resource.Key, Data.CityId))
                    {
                        continue;
                    }

                    var itemType = ConvertToItemType(resource.Key);
                    // A resource without an item type still counts toward the totals, but it gets
                    // no item.
                    if (itemType == 0)
                    {
                        continue;
                    }
                    var resourceItems = GetResourceItems(itemType);
                    // FindSuitableItem gets the shortfall: a running total of 900 stone against
                    // 600 in stock asks for 300.
                    var newItem = DataHelper.FindSuitableItem(resourceItems, totalResources[resource.Key] - DataHelper.GetResourceCount(resource.Key, Data.CityId));
                    resourceItems.Remove(newItem);

                    newItemList.Add(newItem);
                    oldItemList.AddRange(resourceItems);

                    List<DictionaryInfo.Item> sortedList = new List<DictionaryInfo.Item>();
                    sortedList.AddRange(newItemList);
                    oldItemList.Sort((it1, it2) => it1.Value - it2.Value);
                    sortedList.AddRange(oldItemList);
                    // At this point newItemList holds only this resource's pick, so the returned
                    // element is newItem.
                    return sortedList.Count > 0 ? sortedList[0] : null;
                }
            }
            return null;
        }

        // This path reads "obtains" and "count" without a Contain check, so it relies on both
        // being present.
        var obtains = Data.Get<Obtains>("obtains");
        int count = Data.Get<int>("count");
        float costBonus = Data.Contain("costBonus") ? Data.Get<float>("costBonus") : 1f;
        var condition = DataHelper.GetUpgradeProblems(Data.CityId, obtains, count, costBonus);
        if (condition == null)
        {
            return null;
        }

        foreach (var price in condition.Prices)
        {
            if (price.Type != PriceType.Resource)
            {
                continue;
            }

            var resourcePrice = (ResourcePrice) price;
            if (ConvertToItemType(resourcePrice.ResourceType) == 0)
            {
                continue;
            }
            var resourceItems = GetResourceItems(ConvertToItemType(resourcePrice.ResourceType));
            // The shortfall scales the price by count: count 5 at 200 each against 600 in stock
            // asks for 400.
            var newItem = DataHelper.FindSuitableItem(resourceItems, count * resourcePrice.Value - DataHelper.GetResourceCount(resourcePrice.ResourceType, Data.CityId));
            resourceItems.Remove(newItem);

            newItemList.Add(newItem);
            oldItemList.AddRange(resourceItems);
        }

        List<DictionaryInfo.Item> listToBuild = new List<DictionaryInfo.Item>();
        listToBuild.AddRange(newItemList);
        oldItemList.Sort((it1, it2) => it1.Value - it2.Value);
        listToBuild.AddRange(oldItemList);
        // Picks come before leftovers, so the result is the pick for the first resource price that
        // has an item type.
        return listToBuild.Count > 0 ? listToBuild[0] : null;
    }

    /// <summary>
    /// Rebuilds the rows while keeping the scroll position, and does nothing while
    /// BuyableItem.WaitingForUse is set. The first row of each ItemType gets the suitable mark;
    /// both item builders put every pick ahead of all leftovers, so that row is the pick. Only the
    /// very first row starts selected, because selected turns false after the first marked row.
    /// </summary>
    private void FillList()
    {
        if (BuyableItem.WaitingForUse)
        {
            return;
        }

        var items = Data.Contain("obtainsList") ? GetItemsFromObtainsList() : GetItems();

        // DragAmount is read before CleanChilds and restored after Update, so rebuilding keeps the
        // user's place in the list.
        var position = _scroll.DragAmount;
        _scroll.CleanChilds();

        var suitableMark = new List<ItemType>(4);
        bool selected = true;
        foreach (var item in items)
        {
            var data = new ResourceItem("GameItem");
            data.SetItem(item);
            data.Selected = selected;
            data.UseClick += UseClickHandler;
            _scroll.AddChild(data);

            if (suitableMark.Contains(item.Type))
            {
                continue;
            }

            suitableMark.Add(item.Type);
            data.SuitableMarkVisible = true;
            selected = false;
        }

        _scroll.Update();
        _scroll.ResetPosition(position);
    }

    /// <summary>
    /// For a non-money use it plays a sound, sends UseItem for this city, item and count, and sets
    /// Result to true. For a money use nothing is sent here. Both cases subscribe to the server's
    /// Waiting event so the marks refresh when the command finishes.
    /// </summary>
    private void UseClickHandler(BaseItem.UseItemData data)
    {
        if (!data.Money)
        {
            SoundManager.Instance.PlaySoundByName("apply_subject");
            CoreBase.Server.Item.UseItem(Data.CityId, data.Item.Id, data.Count);
            data.Result = true;
        }

        Server.BasePlugin.Waiting += WaitUseCommandHandler;
    }

    /// <summary>
    /// Begin is ignored. The first other status unsubscribes, so one subscription handles one
    /// command. Only End refreshes, and UpdateSuitable is deferred by one frame through
    /// Helper.Wait1Frame.
    /// </summary>
    private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
    {
        if (command == CommandWaitingType.Begin)
        {
            return;
        }
        Server.BasePlugin.Waiting -= WaitUseCommandHandler;

        if (command != CommandWaitingType.End)
        {
            return;
        }

        Helper.Wait1Frame(UpdateSuitable);
    }

    /// <summary>
    /// Builds the list-mode rows by summing each resource across all units, keyed by item type.
    /// Each type with a positive shortfall puts FindSuitableItem's pick in front and its other shop
    /// items behind. For example, 1200 food needed with 500 in stock asks for 700, while a fully
    /// covered type adds no rows. The result lists picks in neededItems order, then all leftovers
    /// by ascending Value.
    /// </summary>
    private List<DictionaryInfo.Item> GetItemsFromObtainsList()
    {
        var neededItems = new Dictionary<ItemType, long>();
        var obtainsList = Data.Get<System.Collections.Generic.Dictionary<UnitId, DictionaryInfo.RecoveryUnitObtainsData>>("obtainsList");

        foreach (var recoveryUnitObtainsData in obtainsList)
        {
            foreach (var resource in recoveryUnitObtainsData.Value.Resources)
            {
                if (neededItems.ContainsKey(ConvertToItemType(resource.Key)))
                {
                    neededItems[ConvertToItemType(resource.Key)] += resource.Value;
                }
                else
                {
                    neededItems.Add(ConvertToItemType(resource.Key), resource.Value);
                }
            }
        }

        var newItemList = new List<DictionaryInfo.Item>();
        var oldItemList = new List<DictionaryInfo.Item>();
        foreach (var price in neededItems)
        {
            long resourceCount = DataHelper.GetResourceCount(ConvertToResourceType(price.Key), Data.CityId);
            if (price.Value - resourceCount <= 0)
            {
                continue;
            }

            var resourceItems = GetResourceItems(price.Key);
            var newItem = DataHelper.FindSuitableItem(resourceItems, price.Value - resourceCount);
            resourceItems.Remove(newItem);

            newItemList.Add(newItem);
            oldItemList.AddRange(resourceItems);
        }

        List<DictionaryInfo.Item> sortedList = new List<DictionaryInfo.Item>();
        sortedList.AddRange(newItemList);
        oldItemList.Sort((it1, it2) => it1.Value - it2.Value);
        sortedList.AddRange(oldItemList);
        return sortedList;
    }

    /// <summary>
    /// Single-mode counterpart of GetItemsFromObtainsList, driven by the resource prices
    /// GetUpgradeProblems reports; a null result gives an empty list. Each resource price with an
    /// item type adds rows, with count times price minus stock passed to FindSuitableItem as is.
    /// </summary>
    private List<DictionaryInfo.Item> GetItems()
    {
        var obtains = Data.Get<Obtains>("obtains");
        int count = Data.Get<int>("count");
        float costBonus = Data.Contain("costBonus") ? Data.Get<float>("costBonus") : 1f;
        var condition = DataHelper.GetUpgradeProblems(Data.CityId, obtains, count, costBonus);
        if (condition == null)
        {
            return new List<DictionaryInfo.Item>();
        }

        var newItemList = new List<DictionaryInfo.Item>();
        var oldItemList = new List<DictionaryInfo.Item>();

        foreach (var price in condition.Prices)
        {
            if (price.Type != PriceType.Resource)
            {
                continue;
            }

            var resourcePrice = (ResourcePrice) price;
            if (ConvertToItemType(resourcePrice.ResourceType) == 0)
            {
                continue;
            }
            var resourceItems = GetResourceItems(ConvertToItemType(resourcePrice.ResourceType));
            var newItem = DataHelper.FindSuitableItem(resourceItems, count * resourcePrice.Value - DataHelper.GetResourceCount(resourcePrice.ResourceType, Data.CityId));
            resourceItems.Remove(newItem);

            newItemList.Add(newItem);
            oldItemList.AddRange(resourceItems);
        }

        List<DictionaryInfo.Item> sortedList = new List<DictionaryInfo.Item>();
        sortedList.AddRange(newItemList);
        oldItemList.Sort((it1, it2) => it1.Value - it2.Value);
        sortedList.AddRange(oldItemList);
        return sortedList;
    }

    /// <summary>
    /// Returns a new list of shop items of one type, sorted by ascending Value. A premium item is
    /// included only when the user already holds its id. Callers remove their pick from this list,
    /// which leaves the game dictionary untouched.
    /// </summary>
    private List<DictionaryInfo.Item> GetResourceItems(ItemType type)
    {
        var items = new List<DictionaryInfo.Item>();
        foreach (var pair in CoreBase.Game.Dictionary.Items)
        {
            if (pair.Value.Type != type || !pair.Value.IsUseShop)
            {
                continue;
            }

            if (pair.Value.AccessType == ItemAccessTypes.Premium &&
                !CoreBase.Game.User.Items.ContainsKey(pair.Value.Id))
            {
                continue;
            }

            items.Add(pair.Value);
        }
        items.Sort((it1, it2) => it1.Value - it2.Value);
        return items;
    }

    /// <summary>
    /// Default gap of 12 below the scroll; subclasses may override it.
    /// </summary>
    protected virtual void AddAfterScrollSpacing(DynamicControl background)
    {
        background.AddChild(new VBottomBorderSpacingControl(12));
    }

    /// <summary>
    /// Maps the five resource types to their shop item types. Any other value gives 0, which
    /// callers treat as having no item to sell.
    /// </summary>
    private static ItemType ConvertToItemType(ResourceType resourceType)
    {
        switch (resourceType)
        {
            case ResourceType.Iron:
                return ItemType.IronItem;
            case ResourceType.Food:
                return ItemType.FoodItem;
            case ResourceType.Wood:
                return ItemType.WoodItem;
            case ResourceType.Stone:
                return ItemType.StoneItem;
            case ResourceType.Gold:
                return ItemType.GoldItem;
        }
        return 0;
    }

    /// <summary>
    /// Inverse of ConvertToItemType, giving 0 for any other item type.
    /// </summary>
    private static ResourceType ConvertToResourceType(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.IronItem:
                return ResourceType.Iron;
            case ItemType.FoodItem:
                return ResourceType.Food;
            case ItemType.WoodItem:
                return ResourceType.Wood;
            case ItemType.StoneItem:
                return ResourceType.Stone;
            case ItemType.GoldItem:
                return ResourceType.Gold;
        }
        return 0;
    }
}
