/*
 * A research in progress in the progress widget: speed-up, free completion and an alliance help
 * request, like ResearchProgressBlock.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class ResearchProgressItem : ProgressItem
{
    public ResearchProgressItem(ResearchData queueData) : base(queueData)
    {
        QueueData = queueData;
        _checkFreeAcceleration = true;
        ActionName = Language.Researches_Dialog.ResearchInProgress;
    }

    public ResearchData QueueData { get; private set; }

    public override void Accelerate()
    {
        // Speed-up, free completion and the help request all go by the queue key, not the research
        // type.
        PanelManager.ShowResearchSpeedup(QueueData.QueueKey);
    }

    protected override void FreeAccelerateInternal()
    {
        CoreBase.Server.Research.Complete(QueueData.QueueKey);
    }

    public override void IconClick()
    {
        // Opens the research list of the user's current city, passing this research's type.
        PanelManager.OpenResearches(CoreBase.Game.User.CurrentCityId, QueueData.Type);
    }

    public override bool IsHelpAvailable
    {
        get
        {
            // Help is offered while a user exists and holds no research help request under this
            // queue key, so each queued research can be asked for once until that request is gone.
            return CoreBase.Game.User != null &&
                   !CoreBase.Game.User.ContainsUserHelpRequest(HelpType.ResearchHelp, QueueData.QueueKey);
        }
    }

    public override void HelpProcess()
    {
        SoundManager.Instance.PlaySoundByName("help_button", string.Empty);
        CoreBase.Server.Alliance.RequestResearchHelp(QueueData.QueueKey);
    }
}
