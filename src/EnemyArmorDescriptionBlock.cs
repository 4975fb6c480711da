/*
 * Fills a blacksmith armor description view for the armor currently in Data.ArmorData. Each shown
 * value lives in a private EZData.Property, exposed both as the property object for binding and as
 * a plain get/set wrapper over GetValue and SetValue. CreateControls runs the base setup and then
 * UpdateControls. UpdateControls looks the armor up in CoreBase.Game.Dictionary and writes the
 * level, stone count, quality text, flag sprite names and two images. The block keeps no armor of
 * its own, so Data.ArmorData must already point at the right item before controls are created or
 * refreshed.
 */
using UnityEngine;

public class EnemyArmorDescriptionBlock : DynamicControl
{
    /// <summary>
    /// These backing stores are readonly, so the object handed out by each *Property accessor never
    /// changes; only the value inside it does.
    /// </summary>
    private readonly EZData.Property<string> _privateHeroLevelProperty =
        new EZData.Property<string>();
    
    private readonly EZData.Property<string> _privateStoneCountProperty =
        new EZData.Property<string>();
    
    private readonly EZData.Property<Texture2D> _privateItemImageProperty =
        new EZData.Property<Texture2D>();

    private readonly EZData.Property<Texture2D> _privateItemClassProperty =
        new EZData.Property<Texture2D>();

    private readonly EZData.Property<string> _privateItemBackgroundClassProperty =
        new EZData.Property<string>();

    private readonly EZData.Property<string> _privateJewelBackgroundClassProperty =
        new EZData.Property<string>();

    private readonly EZData.Property<string> _privateItemQualityProperty =
    new EZData.Property<string>();

    private readonly EZData.Property<string> _privateJewelQualityProperty =
        new EZData.Property<string>();

    /// <summary>
    /// UpdateControls sets this to true on every call; no shown path sets it to false.
    /// </summary>
    private readonly EZData.Property<bool> _privateSuitableHeroLevelProperty =
        new EZData.Property<bool>();

    public EnemyArmorDescriptionBlock()
        : base("BuildingsPanel/Blacksmith/ArmorDescription")
    {
    }
    /// <summary>
    /// Returns the property object itself, unlike HeroLevel, which reads or writes only its current
    /// string.
    /// </summary>
    public EZData.Property<string> HeroLevelProperty
    {
        get
        {
            return _privateHeroLevelProperty;
        }
    }

    public string HeroLevel
    {
        get
        {
            return HeroLevelProperty.GetValue();
        }
        set
        {
            HeroLevelProperty.SetValue(value);
        }
    }
    public EZData.Property<string> StoneCountProperty
    {
        get
        {
            return _privateStoneCountProperty;
        }
    }

    public string StoneCount
    {
        get
        {
            return StoneCountProperty.GetValue();
        }
        set
        {
            StoneCountProperty.SetValue(value);
        }
    }
    public EZData.Property<Texture2D> ItemImageProperty
    {
        get
        {
            return _privateItemImageProperty;
        }
    }

    public Texture2D ItemImage
    {
        get
        {
            return ItemImageProperty.GetValue();
        }
        set
        {
            ItemImageProperty.SetValue(value);
        }
    }
    public EZData.Property<Texture2D> ItemClassProperty
    {
        get
        {
            return _privateItemClassProperty;
        }
    }

    public Texture2D ItemClass
    {
        get
        {
            return ItemClassProperty.GetValue();
        }
        set
        {
            ItemClassProperty.SetValue(value);
        }
    }
    public EZData.Property<string> ItemBackgroundClassProperty
    {
        get
        {
            return _privateItemBackgroundClassProperty;
        }
    }

    public string ItemBackgroundClass
    {
        get
        {
            return ItemBackgroundClassProperty.GetValue();
        }
        set
        {
            ItemBackgroundClassProperty.SetValue(value);
        }
    }
    public EZData.Property<string> JewelBackgroundClassProperty
    {
        get
        {
            return _privateJewelBackgroundClassProperty;
        }
    }

    public string JewelBackgroundClass
    {
        get
        {
            return JewelBackgroundClassProperty.GetValue();
        }
        set
        {
            JewelBackgroundClassProperty.SetValue(value);
        }
    }
    public EZData.Property<string> ItemQualityProperty
    {
        get
        {
            return _privateItemQualityProperty;
        }
    }

    public string ItemQuality
    {
        get
        {
            return ItemQualityProperty.GetValue();
        }
        set
        {
            ItemQualityProperty.SetValue(value);
        }
    }
    public EZData.Property<string> JewelQualityProperty
    {
        get
        {
            return _privateJewelQualityProperty;
        }
    }

    public string JewelQuality
    {
        get
        {
            return JewelQualityProperty.GetValue();
        }
        set
        {
            JewelQualityProperty.SetValue(value);
        }
    }
    public EZData.Property<bool> SuitableHeroLevelProperty
    {
        get
        {
            return _privateSuitableHeroLevelProperty;
        }
    }

    public bool SuitableHeroLevel
    {
        get
        {
            return SuitableHeroLevelProperty.GetValue();
        }
        set
        {
            SuitableHeroLevelProperty.SetValue(value);
        }
    }
    public override void Clean()
    {
        base.Clean();
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Values are filled straight after the base builds the controls, so the view starts with
        // the current armor's data.
        UpdateControls();
    }

    protected override void UpdateControls()
    {
        // The armor definition supplies only MinHeroLevel and IconURL; the slot count, quality
        // text and backgrounds below depend on ClassType instead.
        var armor = CoreBase.Game.Dictionary.Armors[Data.ArmorData.Id];

        HeroLevel = armor.MinHeroLevel.ToString();
        // Stone slots depend only on the armor's class, through the same JewelAmounts lookup that
        // EnemyArmorJewelTile uses to enable or disable its slot.
        StoneCount = CoreBase.Game.Dictionary.JewelAmounts[Data.ArmorData.ClassType].StoneSlotCount.ToString();
        // The class enum's integer value indexes the localized material names. Item and jewel
        // quality show identical text because both are taken from the armor's class.
        ItemQuality = (string)Language.Forge_Dialog.Material_Types[(int)Data.ArmorData.ClassType];
        JewelQuality = (string)Language.Forge_Dialog.Material_Types[(int)Data.ArmorData.ClassType];
        // Both backgrounds use the flag for the armor's class, so Magic gives "flag_blue" for
        // each. A class outside the six listed cases gives an empty sprite name.
        ItemBackgroundClass = QualitySpriteName(Data.ArmorData.ClassType);
        JewelBackgroundClass = QualitySpriteName(Data.ArmorData.ClassType);
        SuitableHeroLevel = true;
        // The item image is loaded from the armor's IconURL into ItemImageProperty, not assigned
        // through ItemImage.
        SetImage(ItemImageProperty, armor.IconURL);
        // The resource path ends in the class's integer value, so a class whose value is 3 loads
        // "materialClassBackground/material_background3".
        SetImageFromResource(ItemClassProperty, "materialClassBackground/material_background" + (int)Data.ArmorData.ClassType);
    }

    private string QualityColorCode(MaterialClassType classType)
    {
        switch (classType)
        {
            case MaterialClassType.Simple:
                return "[7d7d7d]";

            case MaterialClassType.Usual:
                return "[ffffff]";

            case MaterialClassType.Unusual:
                return "[46870d]";

            case MaterialClassType.Magic:
                return "[1860aa]";

            case MaterialClassType.Epic:
                return "[84268f]";

            case MaterialClassType.Legendary:
                return "[efba00]";
            default:
                return "[ffffff]";
        }
    }

    /// <summary>
    /// Maps each of the six material classes to a flag sprite name; any other value returns
    /// string.Empty, which UpdateControls writes unchanged.
    /// </summary>
    private string QualitySpriteName(MaterialClassType classType)
    {
        switch (classType)
        {
            case MaterialClassType.Simple:
                return "flag_gray";

            case MaterialClassType.Usual:
                return "flag_white";

            case MaterialClassType.Unusual:
                return "flag_green";

            case MaterialClassType.Magic:
                return "flag_blue";

            case MaterialClassType.Epic:
                return "flag_violet";

            case MaterialClassType.Legendary:
                return "flag_orange";

            default:
                return string.Empty;
        }       
    }

    private string ProtectionTypeName(Braredex.Vikings.Server.API.Dictionary.ProtectionType pType)
    {
        switch (pType)
        {
            case Braredex.Vikings.Server.API.Dictionary.ProtectionType.Body:
                return Language.ArmorsMoreDetailed_Dialog.Armor;

            case Braredex.Vikings.Server.API.Dictionary.ProtectionType.Boots:
                return Language.ArmorsMoreDetailed_Dialog.Boots;

            case Braredex.Vikings.Server.API.Dictionary.ProtectionType.Head:
                return Language.ArmorsMoreDetailed_Dialog.Helmet;

            case Braredex.Vikings.Server.API.Dictionary.ProtectionType.Right:
                return Language.ArmorsMoreDetailed_Dialog.Weapon;

            case Braredex.Vikings.Server.API.Dictionary.ProtectionType.Amulet:
                return Language.ArmorsMoreDetailed_Dialog.Amulet;
            
            default:
                return string.Empty;
        }
    }
}
