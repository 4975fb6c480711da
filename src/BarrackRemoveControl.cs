/*
 * Confirmation block for removing a number of one unit type, showing the unit's icon, name, tier
 * and count with Yes and No buttons. The constructor looks the unit up and fills name, tier and
 * count, and CreateControls continues only while the current city holds that unit. UnitsUpdated
 * goes back a panel once the city lacks the unit or has fewer than the requested count. The Yes
 * button runs the yesClick action from Data.
 */
using System;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class BarrackRemoveControl : BaseBlock
{
    private readonly DictionaryInfo.Unit _unit;
    /// <summary>
    /// Requested count; UnitsUpdated compares the city's current count against it.
    /// </summary>
    private readonly int _count;

    public BarrackRemoveControl(UnitId unitId, int count) :
        base("BuildingsPanel/Barrack/BarrackUnitRemove")
    {
        _unit = CoreBase.Game.Dictionary.Units[unitId];
        _count = count;
        // An unknown unit cleans the block and skips all text setup.
        if (_unit == null)
        {
            Clean();
            return;
        }
        UnitNameText = _unit.Name;
        if (_unit.Tier != UnitTier.None)
        {
            Tier = Convert.ToInt32(_unit.Tier).ToString();
        }

        UnitsNumberText = "x" + Helper.FormatNumberWithSeparator(_count);
    }

    private readonly EZData.Property<string> _privateDescriptionTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateUnitNameTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateUnitsNumberTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateRedButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateGreyButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();
    private readonly EZData.Property<string> _privateTierProperty = new EZData.Property<string>();

    public EZData.Property<string> DescriptionTextProperty
    {
        get { return _privateDescriptionTextProperty; }
    }


    public String DescriptionText
    {
        get { return DescriptionTextProperty.GetValue(); }
        set { DescriptionTextProperty.SetValue(value); }
    }

    public EZData.Property<string> UnitNameTextProperty
    {
        get { return _privateUnitNameTextProperty; }
    }


    public String UnitNameText
    {
        get { return UnitNameTextProperty.GetValue(); }
        set { UnitNameTextProperty.SetValue(value); }
    }

    public EZData.Property<string> UnitsNumberTextProperty
    {
        get { return _privateUnitsNumberTextProperty; }
    }


    public String UnitsNumberText
    {
        get { return UnitsNumberTextProperty.GetValue(); }
        set { UnitsNumberTextProperty.SetValue(value); }
    }

    public EZData.Property<string> RedButtonTextProperty
    {
        get { return _privateRedButtonTextProperty; }
    }


    public String RedButtonText
    {
        get { return RedButtonTextProperty.GetValue(); }
        set { RedButtonTextProperty.SetValue(value); }
    }

    public EZData.Property<string> GreyButtonTextProperty
    {
        get { return _privateGreyButtonTextProperty; }
    }


    public String GreyButtonText
    {
        get { return GreyButtonTextProperty.GetValue(); }
        set { GreyButtonTextProperty.SetValue(value); }
    }

    public EZData.Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }


    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    public EZData.Property<string> TierProperty
    {
        get { return _privateTierProperty; }
    }


    public String Tier
    {
        get { return TierProperty.GetValue(); }
        set { TierProperty.SetValue(value); }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // A city without an entry for this unit cleans the block before any image or button text
        // is set.
        if (!CoreBase.Game.User.CurrentCity.Units.ContainsKey(_unit.Id))
        {
            Clean();
            return;
        }
        SetUnitImage(_unit);
        IsFlexibleWidth = IsFlexibleHeight = true;
        RedButtonText = Language.Common.Yes;
        GreyButtonText = Language.Common.Noo;
    }

    /// <summary>
    /// Overridable hook for the unit image; the default uses the unit icon from DataHelper.
    /// </summary>
    protected virtual void SetUnitImage(DictionaryInfo.Unit unit)
    {
        SetImage(ImageProperty, DataHelper.GetUnitIcon(unit));
    }

    protected override void UnitsUpdated()
    {
        base.UnitsUpdated();
        if (Data == null || IsPanelCleaning)
        {
            return;
        }
        if (!CoreBase.Game.User.CurrentCity.Units.ContainsKey(_unit.Id))
        {
            PanelManager.Back();
            return;
        }
        // Also goes back when fewer units remain than requested: 10 requested with 7 left closes
        // the block, while exactly 10 keeps it open.
        if (CoreBase.Game.User.CurrentCity.Units[_unit.Id].Count < _count)
        {
            PanelManager.Back();
            return;
        }
    }

    public void CloseClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }

    public void SpeedUpClick()
    {
        // Runs the action stored in Data under yesClick through DynamicInvoke.
        var yesAction = Data.Get<Action>("yesClick");
        yesAction.DynamicInvoke();
    }
}
