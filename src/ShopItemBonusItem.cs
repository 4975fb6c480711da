/*
 * Shows one bonus row, either an item with a count or a boost with a value, plus an icon. SetItem
 * or SetBoost fills in the texts. The icon loads at once when AutoLoadImage is true; otherwise the
 * caller must call LoadImage. LoadImage picks the item icon when an item id is set and the boost
 * icon otherwise.
 */
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class ShopItemBonusItem : DynamicControl
{
    private readonly EZData.Property<string> _privateBonusTextProperty = new EZData.Property<string>();
    public EZData.Property<string> BonusTextProperty
    {
        get
        {
            return _privateBonusTextProperty;
        }
    }
    public string BonusText
    {
        get
        {
            return BonusTextProperty.GetValue();
        }
        set
        {
            BonusTextProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<string> _privateCurrentBonusValueProperty = new EZData.Property<string>();
    public EZData.Property<string> CurrentBonusValueProperty
    {
        get
        {
            return _privateCurrentBonusValueProperty;
        }
    }
    public string CurrentBonusValue
    {
        get
        {
            return CurrentBonusValueProperty.GetValue();
        }
        set
        {
            CurrentBonusValueProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();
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
    /// <summary>
    /// Must be set before SetItem or SetBoost, because those methods check it only at the moment
    /// they run.
    /// </summary>
    public bool AutoLoadImage { get; set; }
    /// <summary>
    /// Zero means no item was set. LoadImage uses this to choose between the item and the boost
    /// dictionaries.
    /// </summary>
    private int _id;
    private int _boostType;
    private double _boostValue;

    public ShopItemBonusItem(string prefabName = "GameItemBonusItem"):base(prefabName)
    {
    }

    public void SetItem(int id, int count)
    {
        _id = id;
        // A count of 3 shows as "x3".
        CurrentBonusValue = "x" + count;
        BonusText = (string)Language.Items.Name[id];
        if (AutoLoadImage)
            LoadImage();
    }

    public override void Clean()
    {
        base.Clean();
        // The wait key combines a fixed prefix with this instance's hash code, so only this row's
        // wait is named.
        Helper.StopWait("ShopItemBonusItem.LoadImage." + GetHashCode());
    }

    public void LoadImage()
    {
        // SetBoost does not clear _id, so an item id set earlier still takes priority over the
        // boost icon.
        if (_id != 0)
        {
            var itemInfo = CoreBase.Game.Dictionary.Items[_id];
            SetImage(ImageProperty, itemInfo.IconURL);
        }
        else
        {
            var info = CoreBase.Game.Dictionary.BoostTypes[(BoostType)_boostType];
            SetImage(ImageProperty, info.IconPath);
        }
    }

    public void SetBoost(int boostType, double value)
    {
        _boostType = boostType;
        _boostValue = value;
        BonusText = (string)Language.Boosts.BoostsName[boostType];
        // Formatting depends on the boost type, so the same number can show differently for
        // different boosts.
        CurrentBonusValue = DataHelper.FormatCitySkinBonusValue((BoostType)_boostType, value);
        if (AutoLoadImage)
            LoadImage();
    }
}
