/*
 * Lists buyable boosts in a scroll, one BoostItem per boost type, and keeps the items in a
 * dictionary keyed by type. CreateControls builds the scroll between helper-supplied borders,
 * fills it, restores the saved scroll position and subscribes to boost changes. Clean saves the
 * position and removes the subscriptions. Items are ordered active first, then by name, and the
 * list is re-sorted whenever an item reports Repositioned; a boost change updates only the items
 * for the reported types.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using BoostCategory = Braredex.Vikings.Server.API.Dictionary.BoostCategory;
using BoostType = Braredex.Vikings.Server.API.Dictionary.BoostType;

public class BoostPanelContent : VerticalDynamicContent
{
    private Scroll _scroll;
    /// <summary>
    /// Maps each shown boost type to its item, so change notifications find their item without
    /// scanning the scroll.
    /// </summary>
    private Dictionary<Braredex.Vikings.Server.API.Dictionary.BoostType, BoostItem> _typeItems = new Dictionary<BoostType, BoostItem>();
    IBoostPanelContentHelper _spacer;

    public BoostPanelContent(string prefabName = "EmptyControlWithBackground") : base(prefabName, 768)
    {
        _layoutType = LayoutType.Vertical;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _spacer = IoCSetup.Resolve<IBoostPanelContentHelper>();
        _scroll = new Scroll();
        // Each item's visibility in the scroll is reported through ItemVisibleChanged, and the
        // handler below forwards it to SetContentVisible.
        _scroll.DisableInvisibleItems = true;
        _scroll.ItemVisibleChanged += ItemVisibleChangedHandler;

        _spacer.AddTopBorder(this);
        AddChild(_scroll);
        _spacer.AddBottomBorder(this);
        
        FillContent();

        // The position is restored after filling, so the saved offset applies to the full list; it
        // uses the same empty key as SavePosition in Clean.
        _scroll.RestorePosition(String.Empty);

        CoreBase.Game.UserManager.BoostChanged += UserManagerOnBoostChanged;
    }

    public override void Clean()
    {
        if (_scroll != null)
        {
            _scroll.SavePosition(String.Empty);
        }
        // The position is saved before the scroll reference is dropped.
        _scroll = null;

        base.Clean();
        
        CoreBase.Game.UserManager.BoostChanged -= UserManagerOnBoostChanged;
        
        CleanBoostItems();
    }

    private void UserManagerOnBoostChanged(UpdateTypes updateType, List<Braredex.Vikings.Server.API.Dictionary.BoostType> boostType)
    {
        for (int i = 0; i < boostType.Count; i++)
        {
            // Types that have no shown item are skipped.
            var item = GetBoostItemByType(boostType[i]);
            if (item != null)
            {
                item.Update();
            }
        }
    }

    private void ItemOnRepositioned(BoostItem boostItem)
    {
        SortItems();
    }

    #region FillContent

    private void FillContent()
    {
        _typeItems = new Dictionary<BoostType, BoostItem>();

        // Walks every BoostType value. A type is shown only if it is not Invalid, has a Buyable
        // category, has an entry in BoostTypes, and the user can buy it or has it active.
        var types = Enum.GetValues(typeof(BoostType));
        for (int i = 0; i < types.Length; i++)
        {
            var boostType = (BoostType)types.GetValue(i);

            if (boostType == BoostType.Invalid)
            {
                continue;
            }

            BoostCategory boostCategory;
            if ( !CoreBase.Game.Dictionary.BoostCategories.TryGetValue( boostType, out boostCategory ) ) 
            {
                continue;
            }

            if (!CoreBase.Game.Dictionary.BoostTypes.ContainsKey(boostType) || boostCategory != BoostCategory.Buyable) 
            {
                continue;  
            }

            // user doesn't have shopping ability
            if (!DataHelper.UserCanBuyItemOrHaveActiveBoost(boostType))
            {
                continue;
            }

            var boostItem = IoCSetup.Resolve<BoostItem>(boostType);
            AddBoostItem(boostType, boostItem);
        }

        // The city style entry is added as a CityBoostItem when the current city has a boost skin
        // or the user can buy or has that boost.
        if (CoreBase.Game.User.CurrentCity.BoostSkin != null || DataHelper.UserCanBuyItemOrHaveActiveBoost(BoostType.CityStyle))
        {
            var cityBoostItem = new CityBoostItem();
            AddBoostItem(BoostType.CityStyle, cityBoostItem);
        }

        SortItems();
    }

    private void AddBoostItem(BoostType boostType, BoostItem item)
    {
        // Dictionary.Add throws on a duplicate key, so each boost type can be added only once per
        // fill.
        _typeItems.Add(boostType, item);
        item.Repositioned += ItemOnRepositioned;
        _scroll.AddChild(item);
    }

    private void CleanBoostItems()
    {
        foreach (var item in _typeItems.Values)
        {
            item.Repositioned -= ItemOnRepositioned;
        }
        _typeItems.Clear();
    }

    private BoostItem GetBoostItemByType(BoostType type)
    {
        BoostItem boostItem;
        _typeItems.TryGetValue(type, out boostItem);
        return boostItem;
    }

    private void SortItems()
    {
        // Children that are not BoostItem compare as equal. Active items come first; items with
        // the same state are ordered by name, ignoring case. For example, an active "Zeta" comes
        // before an inactive "Alpha", and "alpha" before "Beta".
        _scroll.SortChilds((a, b) =>
        {
            var firstBoostItem = a as BoostItem;
            var secondBoostItem = b as BoostItem;
            if (firstBoostItem == null || secondBoostItem == null)
            {
                return 0;
            }
            
            if (firstBoostItem.IsActive == secondBoostItem.IsActive)
            {
                return String.Compare(firstBoostItem.Name, secondBoostItem.Name, StringComparison.OrdinalIgnoreCase);
            }
            return firstBoostItem.IsActive ? -1 : 1;
        });
    }

    private void ItemVisibleChangedHandler(DynamicControl control, bool visible)
    {
        var boostItem = control as BoostItem;
        if (boostItem == null)
        {
            return;
        }
        boostItem.SetContentVisible(visible);
    }

    #endregion
}
