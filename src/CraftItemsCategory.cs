/*
 * A pressable protection-type category tile that can expand into a CraftInlaySubCategoryList and
 * relay that list's selection events. Craft progress given through AddProgress is stored even
 * while the tile is collapsed, and OpenSubCategories passes it to the new list so the progress
 * shows again after reopening. Collapsing or removing progress resets the tile to a fixed 768x150
 * size and clears the flags. Click only raises ChangeCategoryEvent with this tile, leaving the
 * caller to decide which category to open.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class CraftItemsCategory : DynamicControl
{
    #region Variables

    /// <summary>
    /// Last craft passed to AddProgress; kept while collapsed and cleared only by RemoveProgress.
    /// </summary>
    private Data.CraftData _craftData;
    /// <summary>
    /// Non-null only between OpenSubCategories and RemoveSubCategories.
    /// </summary>
    private CraftInlaySubCategoryList _subCategoies;

    #endregion

    #region Events

    public event ParameterHandler<CraftItemsCategory> ChangeCategoryEvent;
    public event Parameter2Handler<ProtectionType, ArmorCategory> CategorySelectedEvent;

    #endregion

    #region Properties

    private readonly EZData.Property<string> _privateNameProperty = new EZData.Property<string>();
    public EZData.Property<string> NameProperty
    {
        get { return _privateNameProperty; }
    }
    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }

    /// <summary>
    /// Set once in the constructor; used for the icon lookup and passed to the sub-category list.
    /// </summary>
    public ProtectionType CategoryType { get; private set; }

    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();
    public EZData.Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }
    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateProgressEnabledProperty = new EZData.Property<bool>();
    public EZData.Property<bool> ProgressEnabledProperty
    {
        get { return _privateProgressEnabledProperty; }
    }
    public bool ProgressEnabled
    {
        get { return ProgressEnabledProperty.GetValue(); }
        set { ProgressEnabledProperty.SetValue(value); }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateImageProperty = new EZData.Property<UnityEngine.Texture2D>();
    public EZData.Property<UnityEngine.Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }
    public UnityEngine.Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateCategoryEnabledProperty = new EZData.Property<bool>();
    public EZData.Property<bool> CategoryEnabledProperty
    {
        get { return _privateCategoryEnabledProperty; }
    }
    public bool CategoryEnabled
    {
        get { return CategoryEnabledProperty.GetValue(); }
        set { CategoryEnabledProperty.SetValue(value); }
    }

    #endregion

    #region Constructors

    public CraftItemsCategory(ProtectionType categoryType, string categoryName)
        : base("BuildingsPanel/Blacksmith/Craft/CraftItemsCategory")
    {
        CategoryType = categoryType;
        Name = categoryName;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Each call resolves a new list through IoCSetup with CategoryType as its constructor argument
    /// and subscribes before adding it as a child. Any stored craft data is forwarded through
    /// AddProgress, which needs _subCategoies to be set first.
    /// </summary>
    public void OpenSubCategories()
    {
        _subCategoies = IoCSetup.Resolve<CraftInlaySubCategoryList>(new object[] { CategoryType });
        _subCategoies.CategorySelectedEvent += CategorySelectedEventHandler;
        AddChild(_subCategoies);
        if (_craftData != null)
        {
            AddProgress(_craftData);
            ProgressEnabled = true;
        }
        Update();
        CategoryEnabled = true;
    }

    /// <summary>
    /// Does nothing when already collapsed. The handler is removed before Clean so the discarded
    /// list can no longer reach this tile, and the size returns to 768x150.
    /// </summary>
    public void RemoveSubCategories()
    {
        if (_subCategoies == null)
            return;
        _subCategoies.CategorySelectedEvent -= CategorySelectedEventHandler;
        RemoveChild(_subCategoies);
        _subCategoies.Clean();
        _subCategoies = null;

        SetRect(768, 150);
        Update();
        ProgressEnabled = false;
        CategoryEnabled = false;
    }

    /// <summary>
    /// The data is stored before the null check, so progress given while collapsed is kept for the
    /// next OpenSubCategories; ProgressEnabled is left unchanged in that case.
    /// </summary>
    public void AddProgress(Data.CraftData craftData)
    {
        _craftData = craftData;
        if (_subCategoies == null)
            return;
        _subCategoies.AddProgress(_craftData);
        Update();
        if (_subCategoies != null)
            ProgressEnabled = true;
    }

    /// <summary>
    /// Clears the stored data even when collapsed. When expanded, it also removes progress from the
    /// active sub-category and shrinks the tile to 768x150.
    /// </summary>
    public void RemoveProgress()
    {
        _craftData = null;
        if (_subCategoies == null)
            return;
        _subCategoies.RemoveProgress();

        SetRect(768, 150);
        Update();
        ProgressEnabled = false;
    }

    public void Click()
    {
        if (ChangeCategoryEvent != null)
            ChangeCategoryEvent(this);
    }

    public void OnPressStart()
    {
        ClickEffectEnable = true;
    }

    public void OnPressEnd()
    {
        ClickEffectEnable = false;
    }
    #endregion

    #region Base methods

    /// <summary>
    /// The icon is looked up in ProtectionsIcons by CategoryType. The 145-unit spacer is added
    /// here, so a sub-category list added later by OpenSubCategories comes after it.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        string category = CoreBase.Game.Dictionary.ProtectionsIcons[CategoryType];
        SetImage(ImageProperty, category, false);
        AddItemSpacing();
    }

    protected virtual void AddItemSpacing()
    {        
        AddChild(new VBorderSpacingControl(145));
    }

    #endregion

    /// <summary>
    /// Re-raises the list's selection with the same arguments.
    /// </summary>
    private void CategorySelectedEventHandler(ProtectionType protectionType, ArmorCategory armorCategory)
    {
        if (CategorySelectedEvent != null)
            CategorySelectedEvent(protectionType, armorCategory);
    }

}
