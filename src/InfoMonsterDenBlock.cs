/*
 * Supplies the text for an info block about a monster den and reports how tall that block needs to
 * be. CreateControls reads the location data from the panel data, picks the den name for the
 * current language and formats it into the title and the gold description; the other three strings
 * come straight from the localisation tables. Each string is kept in an EZData property, exposed
 * both as the property object and as a plain string wrapper. PreferableSize measures three
 * laid-out child widgets and feeds their summed height into the size controller before returning
 * the base size.
 */
using Data;
using UnityEngine;

internal class InfoMonsterDenBlock : DynamicControl
{
    public InfoMonsterDenBlock() : base("World/MonsterDen/TextMonsterDenInfoBlock") { }

    private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();

    public EZData.Property<string> TitleProperty { get { return _privateTitleProperty; } }

    /// <summary>
    /// Reads and writes go through the EZData property, so Title and TitleProperty always hold the
    /// same value.
    /// </summary>
    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateTitleMaterialsProperty = new EZData.Property<string>();

    public EZData.Property<string> TitleMaterialsProperty { get { return _privateTitleMaterialsProperty; } }

    public string TitleMaterials
    {
        get { return TitleMaterialsProperty.GetValue(); }
        set { TitleMaterialsProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateDescriptionMaterialsProperty = new EZData.Property<string>();

    public EZData.Property<string> DescriptionMaterialsProperty { get { return _privateDescriptionMaterialsProperty; } }

    public string DescriptionMaterials
    {
        get { return DescriptionMaterialsProperty.GetValue(); }
        set { DescriptionMaterialsProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateDescriptionGoldProperty = new EZData.Property<string>();

    public EZData.Property<string> DescriptionGoldProperty { get { return _privateDescriptionGoldProperty; } }

    public string DescriptionGold
    {
        get { return DescriptionGoldProperty.GetValue(); }
        set { DescriptionGoldProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateTitleGoldProperty = new EZData.Property<string>();

    public EZData.Property<string> TitleGoldProperty { get { return _privateTitleGoldProperty; } }

    public string TitleGold
    {
        get { return TitleGoldProperty.GetValue(); }
        set { TitleGoldProperty.SetValue(value); }
    }

    public override Point PreferableSize
    {
        get
        {
            // Only these three named children under ContentTransform count: their bounds heights
            // are summed, rounded to an int and set as the height parameter, so any gap between
            // them is not included; heights 40.4, 60.3 and 30.6 give 131.3, stored as 131.
            var monsterTitle = ContentTransform.Find("MonsterTitle");
            var description1 = ContentTransform.Find("Description1");
            var description2 = ContentTransform.Find("Description2");
            var boundsMosterTitle = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform, monsterTitle);
            var boundsDescription1 = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform, description1);
            var boundsDescription2 = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform, description2);            
            _preferableSizeController.SetParameter("height", Mathf.RoundToInt(boundsMosterTitle.size.y + boundsDescription1.size.y + boundsDescription2.size.y));            
            return base.PreferableSize;
        }
    }

    public void CloseClick()
    {
        PanelManager.Back(); 
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // The den name is chosen from MonsterLocationNames by the current language code, and the
        // same name goes into both the title and the gold description.
        var locationData = Data.Get<LocationData>("locationData");
       var castleName =
            locationData.MonsterLocationNames[LanguageInitializer.currentLang];

        // Part1 and Part3 are format strings whose placeholder receives the den name; Part2 and
        // the two captions are used as they are.
        Title = string.Format(Language.Locations_Dialog.Invaders_Text_Part1, castleName);
        TitleMaterials = Language.Locations_Dialog.Invaders_Text_Caption1;
        DescriptionMaterials = Language.Locations_Dialog.Invaders_Text_Part2;
        TitleGold = Language.Locations_Dialog.Invaders_Text_Caption2;
        DescriptionGold = string.Format(Language.Locations_Dialog.Invaders_Text_Part3, castleName);
    }
}
