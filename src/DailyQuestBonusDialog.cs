/*
 * Builds a compact bonus dialog for a daily competition and closes it when the competitions
 * manager reports a deleted timer that belongs to this competition. The Deleted subscription made
 * in CreateControls is removed in Clean, so the handler does not outlive the dialog.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class DailyQuestBonusDialog : CompactDialog
{
    private readonly Collection<MonsterItem> _privateSkins = new Collection<MonsterItem>();

    public DailyQuestBonusDialog() : base("EmptyDialogWithShading")
    {
    }

    public Collection<MonsterItem> Skins
    {
        get { return _privateSkins; }
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.CompetitionsManager.Deleted -= EventDeleteHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddCompactControl(AddChild(new DialogCaptionControl(Language.DailyCompetitions_Dialog.Bonus, null, 570)));

        DynamicControl background = AddChild(new ModalBackground());

        AddCompactControl(background.AddChild(new VBorderSpacingControl(3)));

        AddCompactControl(background.AddChild<DailyQuestBonusControl>());

        AddBottomSpacing(background);

        CoreBase.Game.CompetitionsManager.Deleted += EventDeleteHandler;
    }

    protected virtual void AddBottomSpacing(DynamicControl bg)
    {
        AddCompactControl(bg.AddChild(new VBottomBorderSpacingControl(15)));
    }


    /// <summary>
    /// Only the competition stored under "competition" in the panel data counts. A null entry or
    /// another timer id is ignored, and a matching id pops this panel.
    /// </summary>
    private void EventDeleteHandler(int timerId)
    {
        CompetitionData competitionData = Data.Get<CompetitionData>("competition");
        if (competitionData == null || competitionData.TimerId != timerId)
            return;

        PanelManager.Back();
    }
}
