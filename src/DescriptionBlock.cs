/*
 * Base for description panels that show an image, a description, optional extra info and a few
 * flags through bindable properties. The constructor chooses the prefab, falling back to
 * "Blocks/Description" when none is given, and records whether the panel is a research one.
 * CreateControls then applies layout defaults from the shared description constants, picking the
 * research or regular icon size by that flag. Subclasses that need other values should set them
 * after calling base.CreateControls, since it overwrites IsBuilding, IsUnit, RoundVisible, the
 * icon size and the description position.
 */
using UnityEngine;

public abstract class DescriptionBlock : BaseBlock
{
    /// <summary>
    /// Fixed at construction and kept in a field because CreateControls, not the constructor,
    /// applies it to the bindings.
    /// </summary>
    private bool _isResearch;
    /// <summary>
    /// A null or empty prefab both fall back to the default path, so a subclass can pass an empty
    /// string to keep the standard layout.
    /// </summary>
    protected DescriptionBlock(string prefab = null, bool isResearch = false)
        : base(!string.IsNullOrEmpty(prefab) ? prefab : "Blocks/Description")
    {
        _isResearch = isResearch;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Every panel starts as a building and not a unit. The research flag drives RoundVisible
        // and the icon size here, while the IsResearch property is left untouched.
        DescriptionPos = Veltelix.DescriptionBlockConst.DescriptionPos;
        IsBuilding = true;
        IsUnit = false;
        RoundVisible = _isResearch;
        if (_isResearch)
        {
            // Sizes come as a point: Y goes to height and X goes to width, for both the research
            // and regular constants.
            IconHeight = Veltelix.DescriptionBlockConst.ResearchIconSize.Y;
            IconWidth = Veltelix.DescriptionBlockConst.ResearchIconSize.X;
        }
        else
        {
            IconHeight = Veltelix.DescriptionBlockConst.IconSize.Y;
            IconWidth = Veltelix.DescriptionBlockConst.IconSize.X;            
        }
    }

    #region Bindable fields

    /// <summary>
    /// Same bindable pattern as elsewhere: a readonly property object for bindings plus a plain
    /// accessor over its value.
    /// </summary>
    private readonly EZData.Property<bool> _privateRoundVisibleProperty = new EZData.Property<bool>();

    public EZData.Property<bool> RoundVisibleProperty
    {
        get { return _privateRoundVisibleProperty; }
    }

    public bool RoundVisible
    {
        get { return RoundVisibleProperty.GetValue(); }
        set { RoundVisibleProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateBuildingImageProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> BuildingImageProperty
    {
        get { return _privateBuildingImageProperty; }
    }

    public Texture2D BuildingImage
    {
        get { return BuildingImageProperty.GetValue(); }
        set { BuildingImageProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();

    public EZData.Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateAdditionalInfoProperty = new EZData.Property<string>();

    public EZData.Property<string> AdditionalInfoProperty
    {
        get { return _privateAdditionalInfoProperty; }
    }

    public string AdditionalInfo
    {
        get { return AdditionalInfoProperty.GetValue(); }
        set { AdditionalInfoProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsLockProperty = new EZData.Property<bool>();

    public EZData.Property<bool> IsLockProperty
    {
        get { return _privateIsLockProperty; }
    }

    public bool IsLock
    {
        get { return IsLockProperty.GetValue(); }
        set { IsLockProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsBottomDecorVisibleProperty = new EZData.Property<bool>();

    public EZData.Property<bool> IsBottomDecorVisibleProperty
    {
        get { return _privateIsBottomDecorVisibleProperty; }
    }

    /// <summary>
    /// The accessor is named IsDecorVisible, but it reads and writes IsBottomDecorVisibleProperty,
    /// which is the object bindings attach to.
    /// </summary>
    public bool IsDecorVisible
    {
        get { return IsBottomDecorVisibleProperty.GetValue(); }
        set { IsBottomDecorVisibleProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsBuildingProperty = new EZData.Property<bool>();

    public EZData.Property<bool> IsBuildingProperty
    {
        get { return _privateIsBuildingProperty; }
    }

    public bool IsBuilding
    {
        get { return IsBuildingProperty.GetValue(); }
        set { IsBuildingProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsUnitProperty = new EZData.Property<bool>();

    public EZData.Property<bool> IsUnitProperty
    {
        get { return _privateIsUnitProperty; }
    }

    public bool IsUnit
    {
        get { return IsUnitProperty.GetValue(); }
        set { IsUnitProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsResearchProperty = new EZData.Property<bool>();

    public EZData.Property<bool> IsResearchProperty
    {
        get { return _privateIsResearchProperty; }
    }

    public bool IsResearch
    {
        get { return IsResearchProperty.GetValue(); }
        set { IsResearchProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateAdditionalInfoVisibilityProperty = new EZData.Property<bool>();

    public EZData.Property<bool> AdditionalInfoVisibilityProperty
    {
        get { return _privateAdditionalInfoVisibilityProperty; }
    }

    public bool AdditionalInfoVisibility
    {
        get { return AdditionalInfoVisibilityProperty.GetValue(); }
        set { AdditionalInfoVisibilityProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateCircleVisibleProperty = new EZData.Property<bool>();

    public EZData.Property<bool> CircleVisibleProperty
    {
        get { return _privateCircleVisibleProperty; }
    }

    public bool CircleVisible
    {
        get { return CircleVisibleProperty.GetValue(); }
        set { CircleVisibleProperty.SetValue(value); }
    }

    /// <summary>
    /// Icon dimensions are ints filled from the constant sizes in CreateControls. Setting them
    /// afterwards overrides those defaults.
    /// </summary>
    private readonly EZData.Property<int> _privateIconWidthProperty = new EZData.Property<int>();

    public EZData.Property<int> IconWidthProperty
    {
        get { return _privateIconWidthProperty; }
    }

    public int IconWidth
    {
        get { return IconWidthProperty.GetValue(); }
        set { IconWidthProperty.SetValue(value); }
    }

    private readonly EZData.Property<int> _privateIconHeightProperty = new EZData.Property<int>();

    public EZData.Property<int> IconHeightProperty
    {
        get { return _privateIconHeightProperty; }
    }

    public int IconHeight
    {
        get { return IconHeightProperty.GetValue(); }
        set { IconHeightProperty.SetValue(value); }
    }

    /// <summary>
    /// Position for the description, reset to the shared constant each time CreateControls runs.
    /// </summary>
    private readonly EZData.Property<Vector3> _privateDescriptionPosProperty = new EZData.Property<Vector3>();

    public EZData.Property<Vector3> DescriptionPosProperty
    {
        get { return _privateDescriptionPosProperty; }
    }

    public Vector3 DescriptionPos
    {
        get { return DescriptionPosProperty.GetValue(); }
        set { DescriptionPosProperty.SetValue(value); }
    }
    #endregion
}
