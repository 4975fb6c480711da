/*
 * Progress row for one queued craft. The armor's name and icon are looked up once by the craft Id,
 * and each progress tick refreshes the time left, the fill fraction and whether a free speedup
 * applies. Cancel asks for confirmation before sending CancelCraft to the server, Boost hands off
 * to the speedup flow, and free boost asks the server to complete the craft. ArrowClick opens the
 * craft panel for the same armor.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using DictionaryInfo = Braredex.Vikings.Server.API.Dictionary;

public class CraftItemsCategoryProgress : ProgressBlock
{
    #region Variables

    /// <summary>
    /// Held by reference and read on every tick, so changes to its times show up on the next
    /// update.
    /// </summary>
    private readonly CraftData _craftData;

    #endregion

    #region Constructors

    public CraftItemsCategoryProgress(CraftData craftData)
        : base("BuildingsPanel/Blacksmith/Craft/CraftItemCategoryProgress")
    {
        _craftData     = craftData;        
        _layoutType    = LayoutType.Vertical;
        // The Id must exist in both the localized name table and the armor dictionary, or
        // construction fails.
        ItemName       = (string)Language.Armors.Armors_Name[craftData.Id];
        SetImage(ArmorImageProperty, CoreBase.Game.Dictionary.Armors[_craftData.Id].IconURL, false);
    }

    #endregion

    #region Properties

    private readonly EZData.Property<Texture2D> _privateArmorImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> ArmorImageProperty
    {
        get { return _privateArmorImageProperty; }
    }
    public Texture2D ArmorImage
    {
        get { return ArmorImageProperty.GetValue(); }
        set { ArmorImageProperty.SetValue(value); }
    }
    
    private readonly EZData.Property<string> _privateItemNameProperty = new EZData.Property<string>();
    public EZData.Property<string> ItemNameProperty
    {
        get { return _privateItemNameProperty; }
    }
    public string ItemName
    {
        get { return ItemNameProperty.GetValue(); }
        set { ItemNameProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();
    public EZData.Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }
    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }    

    #endregion

    #region Methods

    /// <summary>
    /// The free speedup shows only when the remaining time is strictly below the free-speedup
    /// threshold. ScrollValue is the elapsed fraction: with TotalTime 600 and RemainingTime 150 it
    /// is 450 / 600 = 0.75.
    /// </summary>
    protected override void UpdateProgressTime()
    {
        base.UpdateProgressTime();
        FreeBoostEnabled = _craftData.RemainingTime < DataHelper.GetFreeSpeedupSeconds();
        TimeLeft         = Helper.SecondsToString(_craftData.RemainingTime, " ");
        ScrollValue      = (_craftData.TotalTime - _craftData.RemainingTime) / _craftData.TotalTime;
    }

    public override void CancelClick()
    {
        string yes;
        yes = Language.Common.Yes;
        // "Yes" closes the dialog and then sends a cancel for this craft's key in the current
        // city. "No" plays the close sound and goes back without contacting the server.
        PanelManager.OpenAlertDialog(PanelCaption, Language.Message.YouSureYouWantToCancelCreationOfItem, () =>
        {
            PanelManager.Back();
            CoreBase.Server.Craft.CancelCraft(CoreBase.Game.User.CurrentCityId, _craftData.Key);
        }, yes, () =>
        {
            SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
            PanelManager.Back();
        }, Language.Common.Noo, false);
    }

    public void ArrowClick()
    {
        PanelManager.OpenCraftArmorPanel(CoreBase.Game.Dictionary.Armors[_craftData.Id], false);
    }

    public void OnPressStart()
    {
        ClickEffectEnable = true;
    }

    public void OnPressEnd()
    {
        ClickEffectEnable = false;
    }

    /// <summary>
    /// Passes the current city and the craft key to the panel manager's speedup flow.
    /// </summary>
    public override void BoostClick()
    {
        PanelManager.CraftSpeedup(CoreBase.Game.User.CurrentCityId, _craftData.Key);
    }

    /// <summary>
    /// Checks FreeAccelerateDisabled independently of the FreeBoostEnabled display flag before
    /// sending CompleteCraft, and returns early on null data.
    /// </summary>
    public override void FreeBoostClick()
    {
        base.FreeBoostClick();
        if (_craftData == null || _craftData.FreeAccelerateDisabled())
            return;
        CoreBase.Server.Craft.CompleteCraft(CoreBase.Game.User.CurrentCityId, _craftData.Key);
    }

    #endregion
}
