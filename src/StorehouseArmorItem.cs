/*
 * Displays one stored armour piece as a prefab-bound list row. Texts come from localized tables
 * keyed by the dictionary armour's Id, and the quality label comes from the owned armour's class
 * type. CreateControls fills the texts once. The two textures load separately through
 * SetContentVisible, and only when the row's content is shown. PressStart and PressEnd toggle a
 * pressed-effect flag, and Click opens the detail panel for this piece.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class StorehouseArmorItem : DynamicControl
{
    /// <summary>
    /// Owned instance data; supplies the class type for the quality label and background image, and
    /// is passed to the detail panel.
    /// </summary>
    private readonly Data.ArmorData _armorData;
    /// <summary>
    /// Dictionary entry; supplies Id for localized texts, ProtectionType and IconURL.
    /// </summary>
    private readonly DictionaryInfo.Armor _armor;
    /// <summary>
    /// Content child of the prefab instance, found on the first SetContentVisible call and reused
    /// after that.
    /// </summary>
    private Transform _content;
    private readonly Property<string> _privateTitleProperty = new Property<string>();
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    private readonly Property<string> _privateItemQualityNameProperty = new Property<string>();
    private readonly Property<bool> _privateArrowVisibleProperty = new Property<bool>();
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    private readonly Property<Texture2D> _privateItemClassProperty = new Property<Texture2D>();
    private readonly Property<string> _privateArmorTypeTextProperty = new Property<string>();
    /// <summary>
    /// Bound press-highlight flag, true between PressStart and PressEnd.
    /// </summary>
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();

    public StorehouseArmorItem(DictionaryInfo.Armor armor, Data.ArmorData armorData)
        : base("BuildingsPanel/Blacksmith/Storage/StorageArmorItem")
    {
        _armor = armor;
        _armorData = armorData;
    }

    public Property<string> TitleProperty
    {
        get
        {
            return _privateTitleProperty;
        }
    }

    public string Title
    {
        get
        {
            return TitleProperty.GetValue();
        }
        set
        {
            TitleProperty.SetValue(value);
        }
    }

    public Property<string> DescriptionProperty
    {
        get
        {
            return _privateDescriptionProperty;
        }
    }

    public string Description
    {
        get
        {
            return DescriptionProperty.GetValue();
        }
        set
        {
            DescriptionProperty.SetValue(value);
        }
    }

    public Property<string> ItemQualityNameProperty
    {
        get
        {
            return _privateItemQualityNameProperty;
        }
    }

    public string ItemQualityName
    {
        get
        {
            return ItemQualityNameProperty.GetValue();
        }
        set
        {
            ItemQualityNameProperty.SetValue(value);
        }
    }

    public Property<bool> ArrowVisibleProperty
    {
        get
        {
            return _privateArrowVisibleProperty;
        }
    }

    public bool ArrowVisible
    {
        get
        {
            return ArrowVisibleProperty.GetValue();
        }
        set
        {
            ArrowVisibleProperty.SetValue(value);
        }
    }

    public Property<Texture2D> ImageProperty
    {
        get
        {
            return _privateImageProperty;
        }
    }

    public Texture2D Image
    {
        get
        {
            return ImageProperty.GetValue();
        }
        set
        {
            ImageProperty.SetValue(value);
        }
    }

    public Property<Texture2D> ItemClassProperty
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

    public Property<string> ArmorTypeTextProperty
    {
        get
        {
            return _privateArmorTypeTextProperty;
        }
    }

    public string ArmorTypeText
    {
        get
        {
            return ArmorTypeTextProperty.GetValue();
        }
        set
        {
            ArmorTypeTextProperty.SetValue(value);
        }
    }

    public Property<bool> ClickEffectEnableProperty
    {
        get
        {
            return _privateClickEffectEnableProperty;
        }
    }

    public bool ClickEffectEnable
    {
        get
        {
            return ClickEffectEnableProperty.GetValue();
        }
        set
        {
            ClickEffectEnableProperty.SetValue(value);
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Title = Language.Armors.Armors_Name[_armor.Id];
        // The quality text is wrapped in NGUI color markup "[color]name[-]". DataHelper picks the
        // color for the class, and the name comes from Material_Types at the class's integer
        // value.
        ItemQualityName = string.Format("[{0}]{1}[-]", DataHelper.GetMaterialClassTypeColor(_armorData.ClassType),
            Language.Forge_Dialog.Material_Types[(int) _armorData.ClassType].Value);

        // Armour rows always show the arrow; nothing in this class hides it.
        ArrowVisible = true;
        Description = Language.Armors.Armors_Description[_armor.Id];
        ArmorTypeText = ProtectionTypeName(_armor.ProtectionType);
    }

    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    /// <summary>
    /// Maps a protection slot to its localized label; any other slot returns an empty string, so
    /// the type text stays blank.
    /// </summary>
    private string ProtectionTypeName(ProtectionType pType)
    {
        switch (pType)
        {
            case ProtectionType.Body:
                return Language.ArmorsMoreDetailed_Dialog.Armor;
            case ProtectionType.Foot:
                return Language.ArmorsMoreDetailed_Dialog.Boots;
            case ProtectionType.Head:
                return Language.ArmorsMoreDetailed_Dialog.Helmet;
            case ProtectionType.Weapon:
                return Language.ArmorsMoreDetailed_Dialog.Weapon;
            case ProtectionType.Amulet:
                return Language.ArmorsMoreDetailed_Dialog.Amulet;
            default:
                return string.Empty;
        }
    }

    public void Click()
    {
        // Passes both the owned data and the dictionary entry; the row itself keeps no selection
        // state.
        PanelManager.OpenStorehouseArmorPanel(_armorData, _armor);
    }

    public void SetContentVisible(bool visible)
    {
        // Returns early while no prefab instance exists, and Unity's bool check also treats a
        // destroyed object as missing, so calling before creation or after destruction does
        // nothing.
        if (!Instance)
            return;

        if (!_content)
            _content = Instance.transform.Find("Content");

        if (!_content)
            return;

        // Hiding only deactivates the content; the textures are set again on every show.
        _content.gameObject.SetActive(visible);

        if (!visible)
            return;

        // The path ends with the class's integer value, so a class with value 2 loads
        // "materialClassBackground/material_background2".
        SetImageFromResource(ItemClassProperty, "materialClassBackground/material_background" + (int)_armorData.ClassType);
        SetImage(ImageProperty, _armor.IconURL);
    }
}
