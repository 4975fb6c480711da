/*
 * Row for one armor piece in the jewelry inlay list. It shows the armor's class, title,
 * description, icon and equipped state, plus one slot control per jewel socket. The EZData
 * properties hold the values the row's view binds to, and the wrapper properties read and write
 * them. CreateControls fills the sockets and texts once; SetContentVisible loads the textures only
 * when the content is shown. Clicking opens the storehouse armor panel for this armor.
 */
using System.Linq;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class JewelryArmorItem : DynamicControl
{
    protected readonly ArmorData _data;
    private readonly DictionaryInfo.Armor _armor;
    /// <summary>
    /// The cached Content child, looked up on first use by SetContentVisible.
    /// </summary>
    private Transform _content;

    private readonly EZData.Property<string> _privateArmorClassProperty = new EZData.Property<string>();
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
    public EZData.Property<string> ArmorClassProperty
    {
        get { return _privateArmorClassProperty; }
    }

    // Jewelry Armor image
    private readonly EZData.Property<UnityEngine.Texture2D> _privateImageProperty = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Image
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
    public EZData.Property<UnityEngine.Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    // Armor quality flag
    private readonly EZData.Property<UnityEngine.Texture2D> _privateClassProperty = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Class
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
    public EZData.Property<UnityEngine.Texture2D> ClassProperty
    {
        get { return _privateClassProperty; }
    }

    // Jewelry Armor title
    private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();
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
    public EZData.Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();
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
    public EZData.Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    // Armor background 
    private readonly EZData.Property<string> _privateBackgroundClassProperty = new EZData.Property<string>();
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
    public EZData.Property<string> BackgroundClassProperty
    {
        get { return _privateBackgroundClassProperty; }
    }

    // Armor used flag
    private readonly EZData.Property<bool> _privateIsEquippedProperty = new EZData.Property<bool>();
    public bool IsEquipped
    {
        get
        {
            return IsEquippedProperty.GetValue();
        }
        set
        {
            IsEquippedProperty.SetValue(value);
        }
    }
    public EZData.Property<bool> IsEquippedProperty
    {
        get { return _privateIsEquippedProperty; }
    }

    // Click effect
    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();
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
    public EZData.Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }

	public JewelryArmorItem(ArmorData data, DictionaryInfo.Armor armor)
		: base("BuildingsPanel/Jewelry/Inlay/ArmorWithJewelryItem")
    {
        _data = data;
        _armor = armor;

		_layoutType = LayoutType.Horizontal;
    }

    public override Transform ContentTransform
    {
        get
        {
            // Looked up on every access, with no caching; Transform.Find returns null when there
            // is no Stones child.
            Transform content = Instance.transform.Find("Stones");
            return content;
        }
    }

    /// <summary>
    /// Press start and press end turn the bound click-effect flag on and off.
    /// </summary>
    public void OnPressStart()
    {
        ClickEffectEnable = true;
    }

    public void OnPressEnd()
    {
        ClickEffectEnable = false;
    }

    public void Click()
    {
        SoundManager.Instance.PlaySoundByName("click_base",string.Empty);
        // The slot id and the return flag come from this control's panel data, not from the armor.
        PanelManager.OpenStorehouseArmorPanel(_data, _armor, Data.Get<int>("slotId"), Data.Get<bool>("retunToHeroScreen"));
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Socket indices run from 1 to 4, and the armor class's StoneSlotCount caps them further.
        // Example: StoneSlotCount 2 gives sockets 1 and 2, and the loop stops at 3.
        for (int i = 1; i < 5; i++)
        {
            ArmorJewelData jewelData = null;

            // If several jewels share this SlotId, the last one in the list wins.
            foreach (ArmorJewelData jewel in _data.Jewels)
            {
                if (jewel.SlotId == i)
                {
                    jewelData = jewel;
                }
            }

            if (i > CoreBase.Game.Dictionary.JewelAmounts[_data.ClassType].StoneSlotCount)
            {
                break;
            }

            if (jewelData != null)
            {
                // The icon is chosen by jewel type, with the inserted jewel's class used as a
                // level number.
                string texture = CoreBase.Game.Dictionary.Jewels[jewelData.JewelryType].GetIconByLevel((int)jewelData.ClassType);
                AddChild(new JewelryArmorSlot(texture, jewelData.ClassType));
                continue;
            }

            // No jewel in this socket, so an empty slot with no image and no class is added.
            AddChild(new JewelryArmorSlot());
        }

        // The class name is looked up by the numeric value of the armor class.
        ArmorClass = Language.Forge_Dialog.Material_Types[(int)_data.ClassType];
        Title = Language.Armors.Armors_Name[_armor.Id];
        Description = Language.Armors.Armors_Description[_armor.Id];

        // IsEquipped becomes true when the hero's equipped list holds an armor with the same
        // UniqueId; it is never set back to false here.
        foreach (ArmorData armor in CoreBase.Game.User.CurrentCity.Hero.Armors.List.Where(item => item.UniqueId == _data.UniqueId))
        {
            IsEquipped = true;
        }

        SetContentVisible(true);
        SetBackgroundClass();
    }

    /// <summary>
    /// Maps each of the six classes to a flag sprite name; any other class leaves BackgroundClass
    /// unchanged.
    /// </summary>
    protected virtual void SetBackgroundClass()
    {
        switch (_data.ClassType)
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
        }
    }

    public void SetContentVisible(bool visible)
    {
        // Unity objects compare as false once destroyed, so these checks cover an instance or
        // child that is missing or destroyed.
        if (!Instance)
        {
            return;
        }

        if (!_content)
        {
            _content = Instance.transform.Find("Content");
        }

        if (!_content)
        {
            return;
        }

        _content.gameObject.SetActive(visible);

        // Textures are set only when showing, and are set again on each show.
        if (!visible)
        {
            return;
        }

        // The background path appends the class's numeric value; for example, a class with value 3
        // gives material_background3.
        SetImageFromResource(ClassProperty, "materialClassBackground/material_background" + (int)_data.ClassType);
        SetImage(ImageProperty, _armor.IconURL);
    }
}
