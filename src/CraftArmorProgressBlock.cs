/*
 * Shows one armor craft in the forge queue as a row with the armor's name, its icon, the remaining
 * time and a progress bar. The name and icon are looked up in the armor dictionary by the craft
 * entry's id. The time and bar are refreshed from the same entry whenever the base class updates
 * the progress. Pressing the row turns a click effect on until the press ends, and the arrow opens
 * the craft panel for that armor.
 */
using EZData;
using UnityEngine;
using CraftData = Data.CraftData;

public class CraftArmorProgressBlock : ProgressBlock
{
    #region Fields

    /// <summary>
    /// Craft entry whose Id selects the armor in the dictionary and whose total and remaining times
    /// drive the bar.
    /// </summary>
    private readonly CraftData _craftData;

    private readonly EZData.Property<string> _privateArmorNameProperty = new EZData.Property<string>();
    private readonly EZData.Property<Vector3> _privateTimePositionProperty = new EZData.Property<Vector3>();
    private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();
    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();

    #endregion

    public CraftArmorProgressBlock(CraftData craftData) : base(@"BuildingsPanel/Blacksmith/Craft/CraftProgressItem")
    {
        _craftData = craftData;
    }

    #region Properties
    
    public EZData.Property<string> ArmorNameProperty
    {
        get { return _privateArmorNameProperty; }
    }

    public string ArmorName
    {
        get { return ArmorNameProperty.GetValue(); }
        set { ArmorNameProperty.SetValue(value); }
    }
    
    public EZData.Property<Vector3> TimePositionProperty
    {
        get { return _privateTimePositionProperty; }
    }

    public Vector3 TimePosition
    {
        get { return TimePositionProperty.GetValue(); }
        set { TimePositionProperty.SetValue(value); }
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

    #endregion

    /// <summary>
    /// The bar value is the share of the total time already used, (total - remaining) / total,
    /// which grows from 0 at the start toward 1 at the end.
    /// </summary>
    protected override void UpdateProgressTime()
    {
        base.UpdateProgressTime();

        TimeLeft = Helper.SecondsToString(_craftData.RemainingTime);
        ScrollValue = (_craftData.TotalTime - _craftData.RemainingTime)/_craftData.TotalTime;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

    	ArmorName = CoreBase.Game.Dictionary.Armors[_craftData.Id].Name;
        SetImage(ImageProperty, CoreBase.Game.Dictionary.Armors[_craftData.Id].IconURL);
    }

    public override void CancelClick()
    {
       
    }

    public void ArrowClick()
    {
        // Opens the craft panel for the armor of this queue entry.
        PanelManager.OpenCraftArmorPanel(CoreBase.Game.Dictionary.Armors[_craftData.Id], true);
    }

	public override void BoostClick()
	{}

    /// <summary>
    /// Keeps the base free boost behaviour unchanged.
    /// </summary>
    public override void FreeBoostClick()
    {
        base.FreeBoostClick();
    }

    public EZData.Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }

    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    /// <summary>
    /// Keeps the click effect on for as long as the row is held; OnPressEnd turns it off again.
    /// </summary>
    public void OnPressStart()
    {
        ClickEffectEnable = true;
    }

    public void OnPressEnd()
    {
        ClickEffectEnable = false;
    }
}
