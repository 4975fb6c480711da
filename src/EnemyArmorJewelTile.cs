/*
 * Shows one numbered jewel slot of an armor and opens the jewel information dialog for it. As in
 * the description block, each value sits in a private EZData.Property, with one accessor for the
 * object and one for its value. CreateControls caches the MaterialClass sprite and then calls
 * UpdateView. UpdateView resets the slot, decides from the armor class whether the slot is
 * available, and fills the name, quality, tint and icon from the armor's jewel in the same slot.
 * InfoClick hands the slot's cached jewel, its class and the armor to JewelryInformationDialog.
 */
using Dialogs;
using UnityEngine;

public class EnemyArmorJewelTile : DynamicControl
{
    /// <summary>
    /// The 1-based slot number is fixed at construction and compared with StoneSlotCount and with
    /// each jewel's SlotId.
    /// </summary>
    private readonly int _id;
    private UISprite _classSprite;
    /// <summary>
    /// Only UpdateView sets this, when a jewel sits in this slot, and InfoClick reads it; it is
    /// null while the slot is empty.
    /// </summary>
    private DictionaryInfo.Jewel _currentJewel;
    /// <summary>
    /// Holds the class of the jewel found in this slot. UpdateView does not reset it when the slot
    /// becomes empty, but InfoClick returns early in that case.
    /// </summary>
    private MaterialClassType _currentType;
    private Data.ArmorData _armorData;
    
    private readonly EZData.Property<bool> _privateIsEmptyProperty =
        new EZData.Property<bool>();

    private readonly EZData.Property<bool> _privateEmptyProperty =
        new EZData.Property<bool>();

    private readonly EZData.Property<string> _privateNameProperty =
        new EZData.Property<string>();

    private readonly EZData.Property<string> _privateQualityProperty =
        new EZData.Property<string>();
    
    private readonly EZData.Property<Texture2D> _privateImageProperty =
        new EZData.Property<Texture2D>();

    private readonly EZData.Property<Texture2D> _privateMaterialClassProperty =
        new EZData.Property<Texture2D>();

    private readonly EZData.Property<string> _privateEnabledTextProperty =
        new EZData.Property<string>();

    private readonly EZData.Property<bool> _privateValueProperty =
        new EZData.Property<bool>();

    public EnemyArmorJewelTile(int id, Data.ArmorData armorData)
        : base("BuildingsPanel/Jewelry/Inlay/EnemyJewelTile")
    {
        _id = id;
        _armorData = armorData;
    }

    public EZData.Property<bool> IsEmptyProperty
    {
        get
        {
            return _privateIsEmptyProperty;
        }
    }

    public bool IsEmpty
    {
        get
        {
            return IsEmptyProperty.GetValue();
        }
        set
        {
            IsEmptyProperty.SetValue(value);
        }
    }
    public EZData.Property<bool> EmptyProperty
    {
        get
        {
            return _privateEmptyProperty;
        }
    }

    public bool Empty
    {
        get
        {
            return EmptyProperty.GetValue();
        }
        set
        {
            EmptyProperty.SetValue(value);
        }
    }
    public EZData.Property<string> NameProperty
    {
        get
        {
            return _privateNameProperty;
        }
    }

    public string Name
    {
        get
        {
            return NameProperty.GetValue();
        }
        set
        {
            NameProperty.SetValue(value);
        }
    }
    public EZData.Property<string> QualityProperty
    {
        get
        {
            return _privateQualityProperty;
        }
    }

    public string Quality
    {
        get
        {
            return QualityProperty.GetValue();
        }
        set
        {
            QualityProperty.SetValue(value);
        }
    }
    public EZData.Property<Texture2D> ImageProperty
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
    public EZData.Property<Texture2D> MaterialClassProperty
    {
        get
        {
            return _privateMaterialClassProperty;
        }
    }

    public Texture2D MaterialClass
    {
        get
        {
            return MaterialClassProperty.GetValue();
        }
        set
        {
            MaterialClassProperty.SetValue(value);
        }
    }
    public EZData.Property<string> EnabledTextProperty
    {
        get
        {
            return _privateEnabledTextProperty;
        }
    }

    public string EnabledText
    {
        get
        {
            return EnabledTextProperty.GetValue();
        }
        set
        {
            EnabledTextProperty.SetValue(value);
        }
    }
    public EZData.Property<bool> ValueProperty
    {
        get
        {
            return _privateValueProperty;
        }
    }

    /// <summary>
    /// IsEnabled reads and writes ValueProperty, so bindings on ValueProperty reflect whether the
    /// slot is available.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return ValueProperty.GetValue();
        }
        set
        {
            ValueProperty.SetValue(value);
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // This must run before UpdateView, which writes the sprite's color. If the layout has no
        // child named MaterialClass, Find returns null and the GetComponent call throws.
        _classSprite = Instance.transform.Find("MaterialClass").GetComponent<UISprite>();
        UpdateView(_armorData);
    }

    public void UpdateView(Data.ArmorData armorData)
    {
        // Before Instance exists there is nothing to update, so the call is ignored and the passed
        // armor is not stored.
        if (Instance == null)
            return;

        _armorData = armorData;
        // Clearing the old state first means a slot that was filled and is now empty shows no old
        // icon or tint; alpha 0 makes the class sprite invisible.
        CleanTextures();
        SetImage(ImageProperty, null);
        SetImageFromResource(MaterialClassProperty, null);
        _currentJewel = null;
        _classSprite.color = new Color(0,0,0,0);
        IsEmpty = true;

        DictionaryInfo.JewelAmount amount = CoreBase.Game.Dictionary.JewelAmounts[_armorData.ClassType];

        // Slots up to StoneSlotCount are available. With a count of 2, tiles 1 and 2 are enabled
        // and tiles 3 and 4 are not.
        if (amount.StoneSlotCount >= _id)
        {
            IsEnabled = true;
        }
        else
        {
            IsEnabled = false;
        }

        var jewels = _armorData.GetJewels();

        // Every jewel is checked. If two share this SlotId, the later one overwrites the name,
        // tint and icon.
        foreach (var jewel in jewels)
        {
            if (jewel.SlotId == _id)
            {
                DictionaryInfo.Jewel _jewel;
                _jewel = _currentJewel = CoreBase.Game.Dictionary.Jewels[jewel.JewelryType];
                _currentType = jewel.ClassType;

                Name = (string)Language.Jewellery_Dialog.StoneName[jewel.JewelryType];
                // The quality text, tint and icon level come from the jewel's own class, not from
                // the armor's.
                Quality = Language.Forge_Dialog.Material_Types[(int)jewel.ClassType].Value;
                Color clr;

                // DataHelper gives the class color as a hex string, and HexToColor turns it into
                // the sprite tint.
                NguiColorBinding.HexToColor(DataHelper.GetMaterialClassTypeColor(jewel.ClassType), out clr);

                _classSprite.color = clr;
                SetImage(ImageProperty, _jewel.GetIconByLevel((int)jewel.ClassType));
                IsEmpty = false;
            }
        }

        // Disabled takes precedence over empty, so a disabled slot reads NotAvailable even if it
        // holds a jewel. A filled, enabled slot leaves EnabledText as it was.
        if (!IsEnabled)
        {
            EnabledText = Language.Jewellery_Dialog.NotAvailable;
        }
        else if (IsEmpty)
        {
            EnabledText = Language.Jewellery_Dialog.Empty;
        }
    }

    public void InfoClick()
    {
        // An empty slot has no cached jewel, so a click on it opens nothing.
        if (IsEmpty)
            return;

        // Packs the armor, jewel, slot number and jewel class under string keys for
        // JewelryInformationDialog, which opens in its Information state.
        PanelData panelInfoData = new PanelData();
        panelInfoData.Set("state", JewelryInformationDialog.JewelryInformationState.Information);
        panelInfoData.Set("armorData", _armorData);
        panelInfoData.Set("jewel", _currentJewel);
        panelInfoData.Set("jewelSlot", _id);
        panelInfoData.Set("class", _currentType);

        PanelManager.Instance.OpenPanel(typeof(JewelryInformationDialog), panelInfoData, -1f);
    }
}
