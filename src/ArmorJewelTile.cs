/*
 * One jewel slot of the player's own armor item: the jewel set in it (a tap offers to extract it),
 * an empty slot (a tap opens the jewels that can be inlaid there) or a slot the item's class does
 * not open.
 */
using System.Linq;
using Data;
using Dialogs;
using EZData;
using UnityEngine;

public class ArmorJewelTile : DynamicControl
{
    /// <summary>
    /// Slot number from 1 to 4. It is compared with the class's StoneSlotCount and with each
    /// jewel's SlotId, and it is passed on as the slot to fill or to extract from.
    /// </summary>
    private readonly int _id;
    /// <summary>
    /// Replaced on every UpdateView, so InfoClick always passes the most recently received armor
    /// data to the panels it opens.
    /// </summary>
    private ArmorData _armorData;
    /// <summary>
    /// These two fields describe the jewel in this slot. InfoClick reads them only when the slot is
    /// not empty.
    /// </summary>
    private DictionaryInfo.Jewel _currentJewel;
    private MaterialClassType _currentType;

    private readonly Property<bool> _privateIsEmptyProperty = new Property<bool>();
    private readonly Property<string> _privateNameProperty = new Property<string>();
    private readonly Property<string> _privateQualityProperty = new Property<string>();
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    private readonly Property<Texture2D> _privateMaterialClassProperty = new Property<Texture2D>();
    private readonly Property<string> _privateEnabledTextProperty = new Property<string>();
    private readonly Property<bool> _privateValueProperty = new Property<bool>();

    public ArmorJewelTile(int id, ArmorData armorData) : base("BuildingsPanel/Jewelry/Inlay/JewelTile")
    {
        _id = id;
        _armorData = armorData;
    }

    public Property<bool> IsEmptyProperty
    {
        get { return _privateIsEmptyProperty; }
    }

    public bool IsEmpty
    {
        get { return IsEmptyProperty.GetValue(); }
        set { IsEmptyProperty.SetValue(value); }
    }

    public Property<string> NameProperty
    {
        get { return _privateNameProperty; }
    }

    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }

    public Property<string> QualityProperty
    {
        get { return _privateQualityProperty; }
    }

    public string Quality
    {
        get { return QualityProperty.GetValue(); }
        set { QualityProperty.SetValue(value); }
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

    public Property<Texture2D> MaterialClassProperty
    {
        get { return _privateMaterialClassProperty; }
    }

    public Texture2D MaterialClass
    {
        get { return MaterialClassProperty.GetValue(); }
        set { MaterialClassProperty.SetValue(value); }
    }

    public Property<string> EnabledTextProperty
    {
        get { return _privateEnabledTextProperty; }
    }

    public string EnabledText
    {
        get { return EnabledTextProperty.GetValue(); }
        set { EnabledTextProperty.SetValue(value); }
    }

    public Property<bool> ValueProperty
    {
        get { return _privateValueProperty; }
    }

    /// <summary>Whether the item's class opens this slot (bound as Value).</summary>
    public bool IsEnabled
    {
        get { return ValueProperty.GetValue(); }
        set { ValueProperty.SetValue(value); }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Draws the tile from the armor data given at construction; later redraws come from
        // ArmorJewelBlock.
        UpdateView(_armorData);
    }

    public void UpdateView(ArmorData armorData)
    {
        _armorData = armorData;
        // Before the prefab instance exists there is nothing to draw, but the data is already
        // kept, so CreateControls later draws the newest armor.
        if (Instance == null)
            return;

        // Every field is reset first, so a slot whose jewel was extracted shows as empty instead
        // of keeping the old name and images.
        _currentJewel = null;
        IsEmpty = true;
        Name = Quality = EnabledText = string.Empty;
        SetImage(ImageProperty, null);
        SetImage(MaterialClassProperty, null);

        // A slot is open when its number is at most the class's stone slot count. For example, a
        // count of 2 opens slots 1 and 2 and leaves 3 and 4 closed.
        IsEnabled = CoreBase.Game.Dictionary.JewelAmounts[_armorData.ClassType].StoneSlotCount >= _id;
        // Every jewel of the item is scanned and only those with this slot's id are used. If two
        // jewels had the same SlotId, the last one would be shown.
        foreach (var jewel in _armorData.GetJewels())
        {
            if (jewel.SlotId != _id)
                continue;
            _currentJewel = CoreBase.Game.Dictionary.Jewels[jewel.JewelryType];
            _currentType = jewel.ClassType;
            Name = (string)Language.Jewellery_Dialog.StoneName[jewel.JewelryType];
            Quality = Language.Forge_Dialog.Material_Types[(int)jewel.ClassType].Value;
            // The icon level and the background resource both come from the jewel's class number.
            // For example, class 3 loads "materialClassBackground/material_background3".
            SetImage(ImageProperty, _currentJewel.GetIconByLevel((int)jewel.ClassType));
            SetImageFromResource(MaterialClassProperty, "materialClassBackground/material_background" + (int)jewel.ClassType);
            IsEmpty = false;
        }

        // The closed-slot text wins over the empty-slot text, and a filled open slot gets no text.
        if (!IsEnabled)
            EnabledText = Language.Jewellery_Dialog.NotAvailable;
        else if (IsEmpty)
            EnabledText = Language.Jewellery_Dialog.Empty;
    }

    public void InfoClick()
    {
        // A tap on a closed slot does nothing, not even the click sound.
        if (!IsEnabled)
            return;

        SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
        var data = new PanelData();
        data.ArmorData = _armorData;
        // An empty open slot opens InsertJewelPanel with the armor and this slot number, and
        // returns before the extract data is built.
        if (IsEmpty)
        {
            data.Set("slot", _id);
            PanelManager.Instance.OpenPanel(typeof(InsertJewelPanel), data);
            return;
        }

        data.Set("state", JewelryInformationDialog.JewelryInformationState.Extract);
        data.Set("armorData", _armorData);
        // True when the current city's hero has an armor with the same UniqueId, so the
        // information dialog learns whether the item is worn.
        data.Set("heroArmor", CoreBase.Game.User.CurrentCity.Hero.Armors.List.Any(item => item.UniqueId == _armorData.UniqueId));
        data.Set("jewel", _currentJewel);
        data.Set("jewelSlot", _id);
        data.Set("class", _currentType);
        PanelManager.Instance.OpenPanel(typeof(JewelryInformationDialog), data, -1f);
    }
}
