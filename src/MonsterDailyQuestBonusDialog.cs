/// <summary>
/// Shows a caption and a MonsterDailyQuestBonusControl inside a modal background, each registered
/// through AddCompactControl between spacers, with the bottom spacer overridable. It subscribes to
/// CompetitionsManager.Deleted on creation and unsubscribes in Clean; when a deleted timer id
/// matches the TimerId of the "competition" data, it closes through PanelManager.Back, and it
/// ignores the event when that data is missing.
/// </summary>
public class MonsterDailyQuestBonusDialog:CompactDialog
{
    public MonsterDailyQuestBonusDialog() : base("EmptyDialogWithShading")
    {
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.CompetitionsManager.Deleted -= EventDeleteHandler;
    }
    #region Overrides of DynamicControl

    protected override void CreateControls()
    {
        base.CreateControls();
    
        AddCompactControl(AddChild(new DialogCaptionControl(Language.InvadersReport_Dialog.InvadersCaption), -1));

        var shadow = AddChild(new ModalBackground());
        AddCompactControl(shadow.AddChild(new VBorderSpacingControl(3)));
    
        AddCompactControl(shadow.AddChild<MonsterDailyQuestBonusControl>());

        AddBottomSpacing(shadow);
        CoreBase.Game.CompetitionsManager.Deleted += EventDeleteHandler;
    }

    #endregion

    protected virtual void AddBottomSpacing(DynamicControl bg)
    {
        AddCompactControl(bg.AddChild(new VBottomBorderSpacingControl(15)));
    }

    private void EventDeleteHandler(int timerId)
    {
        var competition = Data.Get<CompetitionData>("competition");
        if (competition == null || competition.TimerId != timerId) return;

        //competition was fought through, close this panel.
        PanelManager.Back();
    }
}
