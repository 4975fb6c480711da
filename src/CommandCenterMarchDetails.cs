/*
 * Builds the scrollable body of a march details screen and chooses what to show from how much of
 * the march the viewer is allowed to see. CreateControls first looks the march up again by city
 * and timer key and leaves the panel if it is gone. It then calls the subclass's PrepareControls,
 * which must set _scroll before anything is added to it. Next it adds a no-army notice, a
 * resources view, or the army view with an optional expandable bonus section and a watchtower
 * prompt. Later march updates hide the resources view once the march heads back, and close the
 * panel with an alert when the march is removed.
 */
using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Assets.Scripts.Prefabs.UI.MailSystem.Related.OldReport.MailSystem.ReportMail.ReportDetails;
using Assets.Scripts.Prefabs.UI.MailSystem.Related.OldReport.MailSystem.ReportMail.ReportArmyDetails;

public abstract class CommandCenterMarchDetails : MarchControl
{
	/// <summary>
	/// Set by PrepareControls in subclasses; every child created in CreateControls is added here.
	/// </summary>
	protected Scroll _scroll;
	/// <summary>
	/// Created only for SaveResources marches, so a null value tells MarchChanged that no resources
	/// view exists.
	/// </summary>
	private MarchDetailResources _marchDetailResources;
	private ReportMailDetails _details;
	private ReportArmyDetailsInformation _detailsInformation;

	protected abstract void PrepareControls();
	
	protected CommandCenterMarchDetails(Data.MarchBaseData march)
		:base(march, "EmptyControlWithBackground")
	{}

	protected override void CreateControls()
	{
		base.CreateControls();
        IsFlexibleHeight = IsFlexibleWidth = true;

        // Own and foreign marches are held in separate stores, so IsMyMarch picks the lookup; a
        // null result means the march no longer exists.
        var currentMarch = IsMyMarch ? (MarchBaseData)DataHelper.GetMarchData(Data.CityId, MarchBase.TimerKey) : DataHelper.GetForeignMarchData(Data.CityId, MarchBase.TimerKey);
        if (ReferenceEquals(currentMarch, null)) { PanelManager.Back(); return; }

		PrepareControls();

	    // When the army may not be shown, the view stops after the no-army notice and the optional
	    // prompt.
	    if (!DataHelper.CanShowMarchValue(MarchBase, MarchValueType.Army))
	    {
            // need to show watchtower on level 21
	        var watchtower = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.Watchtower, currentMarch.CityId);
	        // Example: an incoming foreign attack with a level 20 watchtower gives true and adds
	        // the prompt; the same march at level 21 gives false.
	        bool needToShowGotoBuilding = MarchBase.Type == MarchType.Attack 
	                                      && MarchBase is ForeignMarchData 
	                                      && watchtower.Level < 21;

            MarchDetailsNoArmy noArmy = IoCSetup.Resolve<MarchDetailsNoArmy>(needToShowGotoBuilding);
	        _scroll.AddChild(noArmy);

	        if (needToShowGotoBuilding)
	        {
	            _scroll.AddChild(new GoToBuildingBlock());
	        }
            return;
	    }

	    // Resource marches show their cargo view in place of the army and bonus sections.
	    if (MarchBase.Type == MarchType.SaveResources)
	    {
	        _marchDetailResources = new MarchDetailResources(MarchBase);
	        _scroll.AddChild(_marchDetailResources);
	        return;
	    }

        _scroll.AddChild(IoCSetup.Resolve<MarchDetailsArmy>(MarchBase));
        var building = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.Watchtower, currentMarch.CityId);

	    AddAfterDetailsArmySpacing();

        // Own marches always get the bonus section; foreign marches get it only when they are
        // attacks and the watchtower is above level 16.
        if (!(MarchBase is ForeignMarchData) || MarchBase.Type == MarchType.Attack && building.Level > 16)
        {
            _details = new ReportMailDetails(true, false);
            _details.IsExpanded = true;
            _scroll.AddChild(_details);
            // From here on, each header state change toggles the information block once more, so
            // the two stay paired.
            _details.StateChanged += DetailsChangedHandler;

            _detailsInformation = _scroll.AddChild(IoCSetup.Resolve<ReportArmyDetailsInformation>(MarchBase)) as ReportArmyDetailsInformation;
            _detailsInformation.Toggle();
            _scroll.AddChild(new VBorderSpacingControl(7));

            // Without bonuses, both the header and the block stay in the scroll but are hidden.
            if (!_detailsInformation.HasBonuses)
            {
                _details.Visible = false;
                _detailsInformation.Visible = false;
            }
        }

        // This check splits foreign attacks with the one above. At level 16 the march gets the
        // prompt and no bonus section; at level 17 it gets the bonus section and no prompt.
        if (MarchBase.Type == MarchType.Attack && MarchBase is ForeignMarchData && building.Level < 17)
        {
            _scroll.AddChild(new GoToBuildingBlock());
        }
	}

    /// <summary>
    /// Virtual so that subclasses can change or drop the gap below the army view.
    /// </summary>
    protected virtual void AddAfterDetailsArmySpacing()
    {
        _scroll.AddChild(new VBorderSpacingControl(7));
    }

    /// <summary>
    /// Locks layout updates during the toggle and scroll reset, and unlocks only if this handler
    /// took the lock, so a lock already held by a caller stays in place.
    /// </summary>
    private void DetailsChangedHandler(bool visible)
    {
        bool isUpdateLocked = IsUpdateLocked;

        if (!isUpdateLocked)
            LockUpdate(true);

        _detailsInformation.Toggle();
        // When Forward is false, the scroll returns to its start so that it is not left past the
        // end of shorter content.
        if (!_detailsInformation.Forward)
            _scroll.ResetPosition(UnityEngine.Vector2.zero);
        _scroll.Update();

        if (!isUpdateLocked)
            LockUpdate(false);
    }

	/// <summary>
	/// Resources view is hidden once the march is returning or has ended delivery; any removal
	/// sends the user back with an alert.
	/// </summary>
	protected override void MarchChanged(UpdateTypes type, int cityId, string key)
    {
		if (MarchBase == null)
            return;

	    if (_marchDetailResources != null)
	    {
	        if (MarchBase.Direction == MarchDirection.Return || MarchBase.Direction == MarchDirection.EndDelivery)
	        {
                _marchDetailResources.Visible = false;
	        }
	    }

		if (type != UpdateTypes.Remove) return;
		PanelManager.BackWithAlert();
	}

	/// <summary>
	/// Foreign marches close the panel only on removal; other updates are ignored.
	/// </summary>
	protected override void ForeignMarchChanged(UpdateTypes type, int cityId, string key)
	{
		if (type != UpdateTypes.Remove) return;
		PanelManager.BackWithAlert();
	}
}
