/*
 * Shows one building offer in the store: SetBuilding fills the name, short description, icon and
 * the lock and warning flags, and Click opens the building panel for it. Both flags come on
 * together when DataHelper.GetUpgradeProblems for level 1 returns a result with requirements.
 * PressStart and PressEnd toggle the click effect, and Pooled clears the item through
 * SetBuilding(null).
 */
using static Language;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class BuildingsStoreItem : DynamicControl
{
	public BuildingsStoreItem() : base("BuildingsStorePanel/BuildingsStoreItem")
	{
	}
	
	/// <summary>
	/// Set by SetBuilding, passed to OpenBuildingPanel on click, and null after pooling.
	/// </summary>
	public DictionaryInfo.Building Building;

    #region Properties
    
    public EZData.Property<string> NameProperty
    {
        get { return _privateNameProperty; }
    }
    private readonly EZData.Property<string> _privateNameProperty = new EZData.Property<string>();
    
    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }
    
    public EZData.Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }
    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();
    
    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }
    
    public EZData.Property<bool> WarningVisibleProperty
    {
        get { return _privateWarningVisibleProperty; }
    }
    private readonly EZData.Property<bool> _privateWarningVisibleProperty = new EZData.Property<bool>();
    
    public bool WarningVisible
    {
        get { return WarningVisibleProperty.GetValue(); }
        set { WarningVisibleProperty.SetValue(value); }
    }
    
    public EZData.Property<Texture2D> BuildingImageProperty
    {
        get { return _privateBuildingImageProperty; }
    }
    private readonly EZData.Property<Texture2D> _privateBuildingImageProperty = new EZData.Property<Texture2D>();
    
    public Texture2D BuildingImage
    {
        get { return BuildingImageProperty.GetValue(); }
        set { BuildingImageProperty.SetValue(value); }
    }
    
    public EZData.Property<bool> LockVisibleProperty
    {
        get { return _privateLockVisibleProperty; }
    }
    private readonly EZData.Property<bool> _privateLockVisibleProperty = new EZData.Property<bool>();
    
    public bool LockVisible
    {
        get { return LockVisibleProperty.GetValue(); }
        set { LockVisibleProperty.SetValue(value); }
    }
    
    public EZData.Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }
    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();
    
    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }
    
    public EZData.Property<GameObject> TutorialRectGameObjectProperty
    {
        get { return _privateTutorialRectGameObjectProperty; }
    }
    private readonly EZData.Property<GameObject> _privateTutorialRectGameObjectProperty = new EZData.Property<GameObject>();
    
    public GameObject TutorialRectGameObject
    {
        get { return TutorialRectGameObjectProperty.GetValue(); }
        set { TutorialRectGameObjectProperty.SetValue(value); }
    }

    #endregion
	
	public void Click()
	{
	    // Combines Data.CityId and Data.PlacementId with the held Building; a null Building is
	    // passed on as it is.
	    PanelManager.OpenBuildingPanel(Data.CityId, Data.PlacementId, Building, -1f);
	}
	
	public void PressStart()
	{
	    ClickEffectEnable = true;
	}
	
	public void PressEnd()
	{
	    ClickEffectEnable = false;
	}

	public void SetBuilding(DictionaryInfo.Building building)
	{
	    Building = building;
	    
	    // With null, only the image is cleared; the name, description and flags keep their
	    // previous values.
	    if (Building == null)
	    {
	        SetImage(BuildingImageProperty, null, false);
	        return;
	    }
	    
	    // Buildings here is Language.Buildings, brought in by the static using.
	    Name = Buildings.Name[Building.Id];
	    Description = Buildings.Description_short[Building.Id];
	    
	    // Level 1 is checked; for example, a result with two requirements turns both warning and
	    // lock on, while a null result or zero requirements turns both off.
	    var check = DataHelper.GetUpgradeProblems(Data.CityId, 1, Building);
	    var enabled = check != null && check.Requirements.Count != 0;
	    
	    WarningVisible = enabled;
	    LockVisible = enabled;
	    SetImage(BuildingImageProperty, DataHelper.GetBuildingStoreIcon(Building), false);
	}
	
	public override void Pooled()
    {
        base.Pooled();
        // Clears the building and its image before the item is reused.
        SetBuilding(null);
    }
}
