/*
 * Forge crafting content that lists five equipment categories in a scroll, keeps at most one of
 * them expanded, and swaps the whole list for an item block when a category is selected; Back
 * restores the list. The constructor subscribes to CraftManager.CraftChanged and Clean
 * unsubscribes. An Add event starts progress and expands the category matching the crafted
 * armour's protection type. A Remove event stops progress and clears progress from every category.
 * ProgressStarted, ProgressFinished and IsProgressActive let a tab host follow the crafting state.
 */
using System.Collections.Generic;

public class CraftContent : BuildingContentControl, ITabProgressContent
{
    #region Variables

    /// <summary>
    /// _scroll and _categories exist only while the category list is shown; RemoveCategories sets
    /// both back to null.
    /// </summary>
    private Scroll _scroll;
    private List<CraftItemsCategory> _categories;
    /// <summary>
    /// Non-null only while the item view replaces the list; Back and the craft handler test it to
    /// tell which view is active.
    /// </summary>
    private CraftItemsBlock _activeCraftItemsBlock;
    /// <summary>
    /// The currently expanded category, or null when all are collapsed.
    /// </summary>
    protected CraftItemsCategory _activeCategory;

    #endregion

    #region Constructor

    public CraftContent(string prefab = Constant.Prefab.EmptyControlWithBackground) : base(prefab)
    {
        CoreBase.Game.CraftManager.CraftChanged += CraftManagerOnCraftChanged;

        // Crafts already queued mark progress active before any control is built.
        if (CoreBase.Game.User.CraftQueue.Count > 0)
        {
            StartProgress();
        }
    }

    #endregion

    #region Event

    public event EmptyHandler ProgressStarted;
    public event EmptyHandler ProgressFinished;

    #endregion

    #region Properties

    public bool IsProgressActive { get; private set; }

    #endregion

    public override void Clean()
    {
        // Unsubscribed first, so queue changes no longer reach controls that are about to be
        // cleaned.
        CoreBase.Game.CraftManager.CraftChanged -= CraftManagerOnCraftChanged;

        RemoveCategories();
        RemoveCategory();
        base.Clean();
    }

    #region Public

    /// <summary>
    /// Goes straight to the item block for the type and category, replacing the list.
    /// </summary>
    public void SelectTab(Braredex.Vikings.Server.API.Dictionary.ProtectionType type, Braredex.Vikings.Server.API.Dictionary.ArmorCategory category = default(Braredex.Vikings.Server.API.Dictionary.ArmorCategory))
    {
        CategorySelectedEventHandler(type, category);
    }

    public void SelectTabAndExpand(Braredex.Vikings.Server.API.Dictionary.ProtectionType type)
    {
        // Rebuilds the list, then expands the first category whose type matches. With no match,
        // every category stays collapsed.
        RemoveCategories();
        AddCategories();

        for (int i = 0; i < _categories.Count; i++)
        {
            if (_categories[i].CategoryType == type)
            {
                CategoryOnChangeCategoryEvent(_categories[i]);
                break;
            }
        }
    }

    public override bool Back()
    {
        // False means the list is already showing, so the caller handles Back itself. Otherwise
        // the item view is swapped back for the list.
        if (_activeCraftItemsBlock == null)
        {
            return false;
        }

        RemoveCategory();
        AddCategories();

        return true;
    }

    #endregion

    protected void StartProgress()
    {
        IsProgressActive = true;

        if (ProgressStarted != null)
        {
            ProgressStarted();
        }
    }

    protected void StopProgress()
    {
        IsProgressActive = false;

        if (ProgressFinished != null)
        {
            ProgressFinished();
        }
    }

    #region Categories

    protected override void CreateControls()
    {
        base.CreateControls();

        AddCategories();
    }

    protected virtual void AddTopControl()
    {
        AddChild(new VBorderSpacingControl(10));
    }

    protected virtual void AddScrollTopSpacing()
    {
        AddChild(new VBorderSpacingControl(12));
    }

    protected virtual void AddScrollBottomSpacing()
    {
        AddChild(new VBorderSpacingControl(12));
    }

    /// <summary>
    /// Order matters: _scroll and _categories must exist before AddCategory, and CheckCraft runs
    /// after all five categories are added so each queued craft can find its category.
    /// </summary>
    private void AddCategories()
    {
        AddTopControl();

        _scroll = new Scroll();
        _categories = new List<CraftItemsCategory>();
        AddScrollTopSpacing();
        AddChild(_scroll);

        AddCategory(IoCSetup.Resolve<CraftItemsCategory>(Braredex.Vikings.Server.API.Dictionary.ProtectionType.Helmet, Language.Forge_Dialog.SubTab_Helmets));
        AddCategory(IoCSetup.Resolve<CraftItemsCategory>(Braredex.Vikings.Server.API.Dictionary.ProtectionType.Armor, Language.Forge_Dialog.SubTab_Armors));
        AddCategory(IoCSetup.Resolve<CraftItemsCategory>(Braredex.Vikings.Server.API.Dictionary.ProtectionType.Weapons, Language.Forge_Dialog.SubTab_Weapon));
        AddCategory(IoCSetup.Resolve<CraftItemsCategory>(Braredex.Vikings.Server.API.Dictionary.ProtectionType.Boots, Language.Forge_Dialog.SubTab_Boots));
        AddCategory(IoCSetup.Resolve<CraftItemsCategory>(Braredex.Vikings.Server.API.Dictionary.ProtectionType.Gloves, Language.Forge_Dialog.SubTab_Gloves));

        AddScrollBottomSpacing();

        CheckCraft();
        Update();
    }

    /// <summary>
    /// Detaches both handlers and cleans each category, then clears every child of this control,
    /// including the spacing from AddTopControl.
    /// </summary>
    void RemoveCategories()
    {
        if (_categories == null)
        {
            return;
        }

        for (int i = 0; i < _categories.Count; i++)
        {
            _scroll.RemoveChild(_categories[i]);
            _categories[i].ChangeCategoryEvent -= CategoryOnChangeCategoryEvent;
            _categories[i].CategorySelectedEvent -= CategorySelectedEventHandler;
            _categories[i].Clean();
        }

        _scroll.CleanChilds();
        _categories = null;
        _scroll = null;

        CleanChilds();
        Update();
    }

    void AddCategoryTitle(string title)
    {
        _scroll.AddChild(new CraftCategoryTitle(title));
        _scroll.AddChild(new VBorderSpacingControl(8));
    }

    void AddCategory(CraftItemsCategory category)
    {
        _categories.Add(category);
        _scroll.AddChild(category);
        _scroll.AddChild(new VBorderSpacingControl(2));

        category.ChangeCategoryEvent += CategoryOnChangeCategoryEvent;
        category.CategorySelectedEvent += CategorySelectedEventHandler;
    }

    /// <summary>
    /// CleanChilds also drops the spacing added by AddTopCategoryControl.
    /// </summary>
    void RemoveCategory()
    {
        if (_activeCraftItemsBlock == null)
        {
            return;
        }

        RemoveChild(_activeCraftItemsBlock);
        _activeCraftItemsBlock.Clean();
        CleanChilds();
        _activeCraftItemsBlock = null;
        Update();
    }

    void AddCategoryItems(Braredex.Vikings.Server.API.Dictionary.ProtectionType protectionType, Braredex.Vikings.Server.API.Dictionary.ArmorCategory category)
    { 
        AddTopCategoryControl();

        _activeCraftItemsBlock = IoCSetup.Resolve<CraftItemsBlock>(protectionType, category);
        AddChild(_activeCraftItemsBlock);

        Update();
    }

    protected virtual void AddTopCategoryControl()
    {
        AddChild(new VBorderSpacingControl(15));
    }

    /// <summary>
    /// Replays each queued craft as an Add event, which also raises ProgressStarted once per entry.
    /// </summary>
    void CheckCraft()
    {
        foreach (KeyValuePair<string, Data.CraftData> queueEntry in CoreBase.Game.User.CraftQueue)
        {
            CraftManagerOnCraftChanged(UpdateTypes.Add, queueEntry.Key);
        }
    }

    protected override void VisibleChanged()
    {
        base.VisibleChanged();

        if (_activeCraftItemsBlock != null)
        {
            _activeCraftItemsBlock.Visible = Visible;
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Works as a toggle: choosing the expanded category collapses it, and choosing another one
    /// collapses the old category before opening the new one.
    /// </summary>
    void CategoryOnChangeCategoryEvent(CraftItemsCategory category)
    {
        if (_activeCategory != null)
        {
            _activeCategory.RemoveSubCategories();

            if (_activeCategory == category)
            {
                _activeCategory = null;
                Update();
                return;
            }
        }

        category.OpenSubCategories();
        _activeCategory = category;

        Update();
    }

    void CategorySelectedEventHandler(Braredex.Vikings.Server.API.Dictionary.ProtectionType protectionType, Braredex.Vikings.Server.API.Dictionary.ArmorCategory armorCategory)
    {
        RemoveCategories();
        RemoveCategory();
        AddCategoryItems(protectionType, armorCategory);
    }

    void CraftManagerOnCraftChanged(UpdateTypes type, string key)
    {
        switch (type)
        {
            case UpdateTypes.Add:
                StartProgress();

                // While the item view is shown or the list is absent, an Add only starts progress.
                if(_categories == null || _activeCraftItemsBlock != null)
                {
                    return;
                }

                CraftItemsCategory matchingCategory = null;
                Data.CraftData craftData = CoreBase.Game.User.CraftQueue[key];
                DictionaryInfo.Armor armor = CoreBase.Game.Dictionary.Armors[craftData.Id];

                // When several categories share the type, the last match is the one used.
                for (int i = 0; i < _categories.Count; i++)
                {
                    if (_categories[i].CategoryType != armor.ProtectionType)
                    {
                        continue;
                    }

                    matchingCategory = _categories[i];
                }

                if (matchingCategory == null)
                {
                    return;
                }

                matchingCategory.AddProgress(craftData);

                _scroll.UpdatePosition();
                _scroll.Update();
                // The category receiving progress is expanded automatically unless it is already
                // open.
                if (_activeCategory != matchingCategory)
                {
                    CategoryOnChangeCategoryEvent(matchingCategory);
                }
                break;
            case UpdateTypes.Remove:
                // Any removal sets IsProgressActive to false and raises ProgressFinished, whatever
                // the key.
                StopProgress();

                if (_categories == null || _activeCraftItemsBlock != null)
                {
                    return;
                }

                // Progress is cleared from every category, not only the one tied to the key.
                for (int i = 0; i < _categories.Count; i++)
                {
                    _categories[i].RemoveProgress();
                }

                HideCategoryWhenEndProgress();

                _scroll.UpdatePosition();
                _scroll.Update();
                break;
        }
    }

    #endregion

    /// <summary>
    /// Empty hook that subclasses may override; it is called after progress is cleared on a
    /// removal.
    /// </summary>
    protected virtual void HideCategoryWhenEndProgress() { }
}
