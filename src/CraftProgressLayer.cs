/*
 * Overlay shown on the armor crafting panel while one queued craft runs, taking its icon and name
 * from the craft's armor id. It sizes itself to its parent and, on each progress tick, refreshes
 * the remaining time, the elapsed fraction and whether a free boost is allowed. Its buttons cancel
 * after a confirmation, pay for a speedup, complete the craft for free, or reopen the armor panel.
 */
using EZData;
using UnityEngine;

public class CraftProgressLayer : ProgressBlock
{
    readonly Data.CraftData _craftData;
    readonly Point _parentSize;
	readonly Property<Texture2D> _privateArmorImageProperty = new Property<Texture2D>();
	readonly Property<string> _privateArmorNameProperty = new Property<string>();
	public CraftProgressLayer(Data.CraftData craftData, Point parentSize) : base("BuildingsPanel/Blacksmith/Craft/CraftArmorPanel/CraftArmorProgress")
    {
        _craftData = craftData;
        _parentSize = parentSize;
	    // Kept out of automatic layout because its position and size are set by hand in
	    // CreateControls and CustomUpdateLayout.
	    ExcludeFromLayout = true;
	    SetImage(ArmorImageProperty, CoreBase.Game.Dictionary.Armors[_craftData.Id].IconURL, false);
		ArmorName = Language.Armors.Armors_Name[craftData.Id];
	}

	public Property<Texture2D> ArmorImageProperty
	{
		get { return _privateArmorImageProperty; }
	}

	public Texture2D ArmorImage
	{
		get { return ArmorImageProperty.GetValue(); }
		set { ArmorImageProperty.SetValue(value); }
	}

	public Property<string> ArmorNameProperty
	{
		get { return _privateArmorNameProperty; }
	}

	public string ArmorName
	{
		get { return ArmorNameProperty.GetValue(); }
		set { ArmorNameProperty.SetValue(value); }
	}

	protected override void CreateControls()
    {
        base.CreateControls();
        // Covers the parent's full size, shifted left by half its width.
        SetPositionAndRect(-_parentSize.X / 2, 0, _parentSize.X, _parentSize.Y, true);
    }

    protected override void UpdateProgressTime()
    {
        base.UpdateProgressTime();
        // The free boost turns on only once the remaining time drops below the free speedup
        // threshold.
        FreeBoostEnabled = _craftData.RemainingTime < DataHelper.GetFreeSpeedupSeconds();
        TimeLeft = Helper.SecondsToString(_craftData.RemainingTime, " ");
        // Fill value is elapsed time over total time.
        ScrollValue = (_craftData.TotalTime - _craftData.RemainingTime) / _craftData.TotalTime;
    }

    protected override void CustomUpdateLayout()
    {
        // Before it is attached to a parent there is nothing to size against, so layout is
        // skipped.
        if (Parent == null) return;
        SetPositionAndRect(-Parent.UIWidget.width / 2, 0, Parent.UIWidget.width, Parent.UIWidget.height, true);
    }

    /// <summary>
    /// Yes closes the alert and then sends the cancel for this craft in the current city; No plays
    /// the close sound and only closes the alert.
    /// </summary>
    public override void CancelClick()
    {
        var cancel = Language.Common.Yes;
        PanelManager.OpenAlertDialog(
            PanelCaption,
            Language.Message.YouSureYouWantToCancelCreationOfItem,
            () =>
            {
                PanelManager.Back();
                CoreBase.Server.Craft.CancelCraft(CoreBase.Game.User.CurrentCityId, _craftData.Key);
            },
            cancel,
            () =>
            {
                SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
                PanelManager.Back();
            },
            Language.Common.Noo,
            false);
    }

    public void ArrowClick()
    {
        // Opens the crafting panel for this craft's armor.
        PanelManager.OpenCraftArmorPanel(CoreBase.Game.Dictionary.Armors[_craftData.Id], false);
    }

    public override void BoostClick()
    {
        PanelManager.CraftSpeedup(CoreBase.Game.User.CurrentCityId, _craftData.Key);
    }

    public override void FreeBoostClick()
    {
        base.FreeBoostClick();
        // The server call is skipped when there is no craft data or free acceleration is disabled
        // for it.
        if(_craftData == null || _craftData.FreeAccelerateDisabled()) return;
        CoreBase.Server.Craft.CompleteCraft(CoreBase.Game.User.CurrentCityId, _craftData.Key);
    }
}
