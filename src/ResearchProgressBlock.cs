/*
 * Shows the running research's progress, time, speedup, cancel and alliance help actions.
 * ResearchUpdated finds the queue entry for the panel's research and caches it, and
 * UpdateProgressTime reads that cache.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class ResearchProgressBlock : ProgressBlock
{
    /// <summary>
    /// Not cleared when the research leaves the queue, so it keeps the last entry.
    /// </summary>
    private Data.ResearchData _queueData;

    public ResearchProgressBlock() : base("Blocks/Progress")
    {

    }

    protected override void ResearchUpdated()
    {
        base.ResearchUpdated();

        if (Data == null) return;

        ResearchType researchType = Data.Get<ResearchType>("researchType");

        Data.ResearchData queueData = ResearchManager.FindResearchQueueByType(researchType);

        if (queueData == null)
        {
            Visible = false;
            // Once the research is done, the panel closes if it was opened with
            // closePanelAfterComplete.
            if (Data.Get<bool>("closePanelAfterComplete"))
            {
                PanelManager.Close(ParentPanel);
            }
            return;
        }
        else
        {
            _queueData = queueData;
            Visible = true;
            Description = Language.Researches_Dialog.ResearchInProgress;
        }
    }

    protected override void UpdateProgressTime()
    {
        if (_queueData == null) return;

        // Free completion is offered once the remaining time drops below the free speedup limit.
        FreeBoostEnabled = _queueData.RemainingTime < DataHelper.GetFreeSpeedupSeconds();

        TimeSeconds = _queueData.RemainingTime;
        // Fraction done: a total of 600 s with 150 s left gives 0.75.
        ScrollValue = (_queueData.TotalTime - _queueData.RemainingTime) / (_queueData.TotalTime);

        // Help needs no free boost, no open help request for this entry, and an alliance with a
        // positive id.
        if (FreeBoostEnabled || !IsHelpAvailable || CoreBase.Game.User.Alliance == null ||
            CoreBase.Game.User.Alliance.Id <= 0)
            HelpEnabled = false;
        else
            HelpEnabled = true;
    }

    public override void CancelClick()
    {
        base.CancelClick();

        PanelManager.ShowCancelResearch(_queueData.QueueKey);
    }

    public override void BoostClick()
    {
        base.BoostClick();

        PanelManager.ShowResearchSpeedup(_queueData.QueueKey);
    }

    public override void FreeBoostClick()
    {
        base.FreeBoostClick();

        // Skipped when the entry forbids free acceleration.
        if (_queueData == null || _queueData.FreeAccelerateDisabled()) return;

        CoreBase.Server.Research.Complete(_queueData.QueueKey);
    }

    public override bool IsHelpAvailable
    {
        get
        {
            return
                !CoreBase.Game.User.ContainsUserHelpRequest(HelpType.ResearchHelp, _queueData.QueueKey);
        }
    }

    public override void HelpClick()
    {
        SoundManager.Instance.PlaySoundByName("help_button");
        CoreBase.Server.Alliance.RequestResearchHelp(_queueData.QueueKey);
    }
}
