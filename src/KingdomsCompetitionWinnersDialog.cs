/// <summary>
/// Shows the competition winners' bonus screen: a caption, then a modal background holding a
/// spacer, the winners info block and a bottom spacer, each registered as a compact control. The
/// panel update is deferred by one frame. The dialog subscribes to competition deletion when
/// created and unsubscribes in Clean. When the deleted timer id matches the stored competition's
/// TimerId, it navigates back.
/// </summary>
public class KingdomsCompetitionWinnersDialog : CompactDialog
{
	public KingdomsCompetitionWinnersDialog()
		: base("EmptyDialogWithShading")
	{
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.CompetitionsManager.Deleted -= EventDeleteHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		AddCompactControl(AddChild(new DialogCaptionControl(Language.DailyCompetitions_Dialog.Bonus)));
		DynamicControl modal = AddChild(new ModalBackground());
		AddCompactControl(modal.AddChild(new VBorderSpacingControl(3)));
		AddCompactControl(modal.AddChild<KingdomsCompetitionWinnersInfo>());
		AddCompactControl(modal.AddChild(new VBottomBorderSpacingControl(15)));
		Helper.Wait1Frame(ParentPanel.Update);
		CoreBase.Game.CompetitionsManager.Deleted += EventDeleteHandler;
	}

	private void EventDeleteHandler(int timerId)
	{
		CompetitionData data = Data.Get<CompetitionData>("competition");
		if (data != null && data.TimerId == timerId)
		{
			PanelManager.Back();
		}
	}
}
