/*
 * Builds a vertical list of two sub-category controls, Armor then Weapon, for one protection type,
 * and passes their selection events on through its own CategorySelectedEvent. CreateControls must
 * run before AddProgress, because it is what fills _categories. AddProgress marks the child whose
 * armor category matches the crafted item as active and gives it the progress. RemoveProgress
 * clears progress only from that active child.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using DictionaryInfo = Braredex.Vikings.Server.API.Dictionary;

public class CraftInlaySubCategoryList : DynamicControl
{
    #region Variables

    /// <summary>
    /// Fixed at construction and given to every child, so each sub-category reports the same
    /// protection type.
    /// </summary>
    private readonly ProtectionType _categoryType;    
    private List<CraftInlaySubCategory> _categories;
    /// <summary>
    /// Set by AddProgress and cleared by RemoveProgress; null means no child is showing craft
    /// progress.
    /// </summary>
    private CraftInlaySubCategory _activeCategory;    

    #endregion

    #region Events

    public event Parameter2Handler<ProtectionType, ArmorCategory> CategorySelectedEvent;

    #endregion

    #region Properties          

    private readonly EZData.Property<string> _privateCountMonsterProperty = new EZData.Property<string>();
    public EZData.Property<string> CountMonsterProperty
    {
        get { return _privateCountMonsterProperty; }
    }
    public string CountMonster
    {
        get { return CountMonsterProperty.GetValue(); }
        set { CountMonsterProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateCountSimpleProperty = new EZData.Property<string>();
    public EZData.Property<string> CountSimpleProperty
    {
        get { return _privateCountSimpleProperty; }
    }
    public string CountSimple
    {
        get { return CountSimpleProperty.GetValue(); }
        set { CountSimpleProperty.SetValue(value); }
    }

    public override UnityEngine.Transform ContentTransform
    {
        get
        {
            return Instance.transform.Find("childs");
        }
    }
    #endregion

    #region Constructors

    public CraftInlaySubCategoryList(ProtectionType categoryType)
        : base("BuildingsPanel/Blacksmith/Craft/CraftInlaySubCategoryList")
    {
        _layoutType     = LayoutType.Vertical;                
        _categoryType   = categoryType;        
    }

    #endregion

    #region Methods

    /// <summary>
    /// Looks up the crafted armor by craftData.Id and returns quietly when the lookup yields null.
    /// Only the first child whose ArmorCategory equals the armor's category gets the progress, so a
    /// Weapon item lands on the second child. If no child matches, _activeCategory keeps its
    /// previous value.
    /// </summary>
    public void AddProgress(Data.CraftData craftData)
    {
        var armor = CoreBase.Game.Dictionary.Armors[craftData.Id];
        if (armor == null)
            return;
        for (var i = 0; i < _categories.Count; i++)
        {
            if (_categories[i].ArmorCategory != armor.Category)
                continue;
            _activeCategory = _categories[i];
            _activeCategory.AddProgress(craftData);                                   
            Update();
            break;
        }                
    }

    /// <summary>
    /// Does nothing when no child is active, so calling it twice in a row is harmless.
    /// </summary>
    public void RemoveProgress()
    {
        if (_activeCategory == null)
            return;
        _activeCategory.RemoveProgress();
        _activeCategory = null;
        Update();
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddUpSpacing();
        // Order of children: top spacer, then each sub-category followed by its own spacer,
        // including after the last one.
        _categories    = new List<CraftInlaySubCategory>();
        var categories = new List<ArmorCategory> { ArmorCategory.Armor, ArmorCategory.Weapon };
        for (var i = 0; i < categories.Count; i++)
        {
            var category = (CraftInlaySubCategory)AddChild(new CraftInlaySubCategory(_categoryType, categories[i]));
            category.CategorySelectedEvent += CategorySelectedEventHandler;
            _categories.Add(category);
            AddBetweenItemsSpacing(i, categories);
        }
        Update();
    }

    /// <summary>
    /// Receives the index and the full list so an override can vary or skip spacing per position;
    /// the base version ignores both and always adds a 6-unit spacer.
    /// </summary>
    protected virtual void AddBetweenItemsSpacing(int i, List<ArmorCategory> list)
    {
        AddChild(new VBorderSpacingControl(6));
    }

    protected virtual void AddUpSpacing()
    {
        AddChild(new VBorderSpacingControl(6));
    }

    /// <summary>
    /// Re-raises each child's selection with the same two arguments, unchanged.
    /// </summary>
    private void CategorySelectedEventHandler(ProtectionType protectionType, ArmorCategory armorCategory)
    {
        if (CategorySelectedEvent != null)
            CategorySelectedEvent(protectionType, armorCategory);
    }
    #endregion
}
