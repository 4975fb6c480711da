/*
 * Displays one material at one quality class as a prefab-bound list row. Texts come from localized
 * tables keyed by the dictionary material's MaterialId and by the class's integer value, and a
 * flag name is chosen per class. CreateControls sets the texts, shows the content and picks the
 * flag. SetContentVisible loads the class background and icon only while the content is visible,
 * so the owning scroll can switch content off as rows leave view.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class StorehouseMaterialItem : DynamicControl
{
    /// <summary>
    /// Dictionary entry giving MaterialId for the texts and Icon for the image.
    /// </summary>
    private readonly DictionaryInfo.Material _material;
    /// <summary>
    /// Amount held at this class; shown but never changed here.
    /// </summary>
    private readonly int _count;
    /// <summary>
    /// Quality class of this row; protected so subclasses that override SetBackgroundClass can read
    /// it.
    /// </summary>
    protected readonly MaterialClassType _classType;
    /// <summary>
    /// Content child of the prefab instance, found on the first SetContentVisible call that has an
    /// instance.
    /// </summary>
    private Transform _content;
    private readonly Property<string> _privateTitleProperty = new Property<string>();
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    private readonly Property<string> _privateItemQualityNameProperty = new Property<string>();
    private readonly Property<string> _privateItemCountTitleProperty = new Property<string>();
    private readonly Property<string> _privateItemCountProperty = new Property<string>();
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    private readonly Property<string> _privateBackgroundClassProperty = new Property<string>();
    private readonly Property<Texture2D> _privateClassProperty = new Property<Texture2D>();
    private readonly Property<string> _privateArmorClassProperty = new Property<string>();

    /// <summary>
    /// There is one row per material and class pair, so the same material can appear in several
    /// rows with different counts.
    /// </summary>
    public StorehouseMaterialItem(DictionaryInfo.Material material, Data.MaterialData materialData, int count, MaterialClassType classType)
        : base("BuildingsPanel/Blacksmith/Storage/StorageMaterialItem")
    {
        _material = material;
        _count = count;
        _classType = classType;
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

    public Property<string> ItemCountTitleProperty
    {
        get
        {
            return _privateItemCountTitleProperty;
        }
    }

    public string ItemCountTitle
    {
        get
        {
            return ItemCountTitleProperty.GetValue();
        }
        set
        {
            ItemCountTitleProperty.SetValue(value);
        }
    }

    public Property<string> ItemCountProperty
    {
        get
        {
            return _privateItemCountProperty;
        }
    }

    public string ItemCount
    {
        get
        {
            return ItemCountProperty.GetValue();
        }
        set
        {
            ItemCountProperty.SetValue(value);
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

    public Property<string> BackgroundClassProperty
    {
        get
        {
            return _privateBackgroundClassProperty;
        }
    }

    public string BackgroundClass
    {
        get
        {
            return BackgroundClassProperty.GetValue();
        }
        set
        {
            BackgroundClassProperty.SetValue(value);
        }
    }

    public Property<Texture2D> ClassProperty
    {
        get
        {
            return _privateClassProperty;
        }
    }

    public Texture2D Class
    {
        get
        {
            return ClassProperty.GetValue();
        }
        set
        {
            ClassProperty.SetValue(value);
        }
    }

    public Property<string> ArmorClassProperty
    {
        get
        {
            return _privateArmorClassProperty;
        }
    }

    public string ArmorClass
    {
        get
        {
            return ArmorClassProperty.GetValue();
        }
        set
        {
            ArmorClassProperty.SetValue(value);
        }
    }


    protected override void CreateControls()
    {
        base.CreateControls();
        Title = Language.Materials.Name[_material.MaterialId];
        ItemCount = Helper.FormatNumberWithSeparator(_count);
        ItemCountTitle = Language.Forge_Dialog.PlayerHas;
        Description = Language.Materials.Description[_material.MaterialId];
        Title = Language.Materials.Name[_material.MaterialId];
        Description = Language.Materials.Description[_material.MaterialId];
        // The class label is indexed by the enum's integer value, so Material_Types needs an entry
        // for every class.
        ArmorClass = Language.Forge_Dialog.Material_Types[(int) _classType];
       
        // Content is switched on and textures are loaded at creation, before any scroll visibility
        // event; rows that are hidden later are switched off through the same method.
        SetContentVisible(true);
        SetBackgroundClass();
    }

    /// <summary>
    /// Virtual so variants can pick other flag names; a class outside the six leaves
    /// BackgroundClass unset.
    /// </summary>
    protected virtual void SetBackgroundClass()
    {
        switch (_classType)
        {
            case MaterialClassType.Simple:
                BackgroundClass = "flag_gray";
                break;
            case MaterialClassType.Usual:
                BackgroundClass = "flag_white";
                break;
            case MaterialClassType.Unusual:
                BackgroundClass = "flag_green";
                break;
            case MaterialClassType.Magic:
                BackgroundClass = "flag_blue";
                break;
            case MaterialClassType.Epic:
                BackgroundClass = "flag_violet";
                break;
            case MaterialClassType.Legendary:
                BackgroundClass = "flag_orange";
                break;
            default:
                break;
        }
    }

    public void SetContentVisible(bool visible)
    {
        // Returns early with no instance or no Content child, so it does nothing before the prefab
        // exists.
        if (!Instance)
            return;

        if (!_content)
            _content = Instance.transform.Find("Content");

        if (!_content)
            return;

        _content.gameObject.SetActive(visible);

        if (!visible)
            return;

        // Appends the class's integer value to the same path the armour row uses, so both rows
        // share one set of background images.
        SetImageFromResource(ClassProperty, "materialClassBackground/material_background" + (int)_classType);
        SetImage(ImageProperty, _material.Icon);
    }
}
