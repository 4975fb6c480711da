/*
 * Shows one alliance battle report in a dialog. CreateControls lays out spacing, a scroll and a
 * navigation block, stores the report in Data under "mail", and lets PanelManager.ShowMailReport
 * fill the scroll. Prev/next clicks are passed on through the base dialog's events.
 * UpdateNavigation needs CreateControls to have created _nav first, and enables each button only
 * when a neighbouring mail exists.
 */
using Data;
using UnityEngine;

public class AllianceBattleMailDetails : MailDialog
{
	#region Fields

	private Scroll _scroll;

	private ReportMailNavigationBlock _nav;

	private readonly ReportMailData _report;

	private ReportMailDetailsInformation _detailsInformation;

	#endregion Fields

	#region Constructors

	public AllianceBattleMailDetails(ReportMailData report, string prefab = "EmptyControlWithBackgroundAndSpace")
		: base(prefab)
	{
		IsFlexibleWidth = IsFlexibleHeight = true;
		_report = report;
	}

	#endregion Constructors

	#region Overrides

	public override void UpdateNavigation(MailData prev, MailData next)
	{
		_nav.IsPrevEnabled = !(prev == null);
		_nav.IsNextEnabled = !(next == null);
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		AddTopSpacing();

		_scroll = AddChild<Scroll>();

		AddBottomSpacing();

		_nav = AddChild<ReportMailNavigationBlock>();
		_nav.RemoveIsDisabled = true;
		_nav.PrevClicked += PrevClickedHandler;
		_nav.NextClicked += NextClickedHandler;

		Data.Set("mail", _report);

		PanelManager.MailReportResult result = PanelManager.ShowMailReport(_scroll, _report);

		// A null result leaves the details switcher unwired, so _detailsInformation stays null and
		// DetailsChangedHandler is never subscribed.
		if (result == null)
			return;

		result.DetailsSwitcher.StateChanged += DetailsChangedHandler;
		_detailsInformation = result.Details;
	}

	#endregion Overrides

	#region Events

	protected virtual void AddTopSpacing()
	{
		AddChild(new VBorderSpacingControl(14));
	}

	protected virtual void AddBottomSpacing()
	{
		AddChild(new VBottomBorderSpacingControl(12));
	}

	private void DetailsChangedHandler(bool visible)
	{
		// The lock is taken and released here only when no caller already holds it, so an outer
		// lock is not lifted early.
		bool wasUpdateLocked = IsUpdateLocked;

		if (!wasUpdateLocked)
			LockUpdate(true);

		_detailsInformation.Toggle();

		if (!wasUpdateLocked)
			LockUpdate(false);
	}

	private void PrevClickedHandler()
	{
		FirePrevClicked();
	}

	private void NextClickedHandler()
	{
		FireNextClicked();
	}

	#endregion Events
}
