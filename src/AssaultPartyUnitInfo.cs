/*
 * Shows one row of an expanded assault party: either a warrior unit with its name, survived count
 * and icon, or the party's hero with name, level and skin icon. The constructor picks the icon
 * width from the type, and CreateControls fills the bound values; a Hero row without hero data is
 * left unfilled. Subclasses can pass another prefab or override the count text.
 */
using Data;
using EZData;
using UnityEngine;

public class AssaultPartyUnitInfo : DynamicControl
{
    public enum PanelType
    {
        Warrior,
        Hero
    }

    private readonly Property<string> _privateTroopsNameProperty = new Property<string>();
    private readonly Property<string> _privateTroopsCountProperty = new Property<string>();
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    private readonly Property<int> _privateIconWidthProperty = new Property<int>();

    protected UnitData _unitData;
    private HeroData _heroData;
    private PanelType _type;

    /// <summary>
    /// The defaults make a warrior row; pass PanelType.Hero with hero data for a hero row. Warrior
    /// rows get icon width 56, and hero rows with data get 50.
    /// </summary>
    public AssaultPartyUnitInfo(UnitData unitData = null, PanelType type = PanelType.Warrior, HeroData heroData = null, 
        string prefabName = "Assault/AssaultMemberInfoTroops") : base(prefabName)
    {
        _unitData = unitData;
        _heroData = heroData;
        _type = type;

        if (_type == PanelType.Warrior)
            IconWidth = 56;
        else if (_heroData != null)
            IconWidth = 50;
    }

    #region Properties
    public Property<string> TroopsNameProperty
    {
        get { return _privateTroopsNameProperty; }
    }

    public string TroopsName
    {
        get { return TroopsNameProperty.GetValue(); }
        set { TroopsNameProperty.SetValue(value); }
    }

    public Property<string> TroopsCountProperty
    {
        get { return _privateTroopsCountProperty; }
    }

    public string TroopsCount
    {
        get { return TroopsCountProperty.GetValue(); }
        set { TroopsCountProperty.SetValue(value); }
    }
    
    public Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }
    
    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    public Property<int> IconWidthProperty
    {
        get { return _privateIconWidthProperty; }
    }

    public int IconWidth
    {
        get { return IconWidthProperty.GetValue(); }
        set { IconWidthProperty.SetValue(value); }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Survived count prefixed with x, formatted by Helper with a comma separator and no decimals.
    /// </summary>
    protected virtual string FormatTroopsCount()
    {
        return "x" + Helper.FormatNumberWithSeparator(_unitData.Survived, 0, ",", false);
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// Warrior rows read the unit data and hero rows read the hero data, so a Warrior row needs
    /// non-null unit data.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        
        if (_type == PanelType.Warrior)
        {
            TroopsName = _unitData.Unit.Name;
            TroopsCount = FormatTroopsCount();

            SetImage(ImageProperty, DataHelper.GetUnitIcon(_unitData));
        }
        else if(_heroData != null)
        {
            TroopsName = _heroData.Name;
            // The count field shows the localized level label followed by the hero's level.
            TroopsCount = Language.ReportsMoreDetailed_Dialogs.Level + " " + _heroData.Level;
            SetImage(ImageProperty, DataHelper.GetHeroSkinIcon(_heroData));
        }
    }
    #endregion
}
