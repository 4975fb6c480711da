/*
 * A building being built, improved or demolished in the progress widget: speed-up, free completion
 * and an alliance help request for construction, like BuildingProgressBlock.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;

/// <summary>
/// One queue entry, a construction or a demolition; isDestroy decides which queue key, speed-up,
/// free completion and help apply to it.
/// </summary>
public class BuildingProgressItem : ProgressItem
{
    private readonly bool _isDestroy;

    public BuildingProgressItem(BuildingData queueData, bool isDestroy) : base(queueData)
    {
        QueueData = queueData;
        _isDestroy = isDestroy;
        _checkFreeAcceleration = true;
        // The name is empty when the entry has no dictionary building; level 1 reads as
        // construction, a higher level as an improvement, e.g. level 3 gives "improved up to level
        // 3".
        var name = queueData.Building != null ? Language.Buildings.Name[queueData.Building.Id].Value : string.Empty;
        if (isDestroy)
            ActionName = Language.BuildingInfo.BuildingsRemovalInProgress;
        else if (queueData.Level == 1)
            ActionName = string.Format(Language.BuildingInfo.BuildingsConstructionInProgress, name);
        else
            ActionName = string.Format(Language.SpeedUpProcess_Dialog.BuildingIsImprovedUpToLevel, name, queueData.Level);
    }

    public BuildingData QueueData { get; private set; }

    /// <summary>
    /// Demolitions are keyed by DestroyKey and constructions by QueueKey, as in BuildingManager's
    /// destroy and construction queues.
    /// </summary>
    private string Key
    {
        get { return _isDestroy ? QueueData.DestroyKey : QueueData.QueueKey; }
    }

    public override void Accelerate()
    {
        PanelManager.ShowBuildingSpeedup(QueueData.CityId, Key, _isDestroy);
    }

    protected override void FreeAccelerateInternal()
    {
        if (_isDestroy)
            CoreBase.Server.Building.DestroyComplete(QueueData.CityId, QueueData.DestroyKey);
        else
            CoreBase.Server.Building.Complete(QueueData.CityId, QueueData.QueueKey);
    }

    public override void IconClick()
    {
        // Looks up the built building by its Key in the city, not the queue entry; when the lookup
        // gives null no panel opens.
        var building = DataHelper.GetBuildingData(QueueData.Key, QueueData.CityId);
        if (building != null)
            PanelManager.OpenBuildingPanel(building);
    }

    public override bool IsHelpAvailable
    {
        get
        {
            // Help is offered for constructions only, and only while no help request for this
            // queue key and city is recorded.
            return !_isDestroy && CoreBase.Game.User != null &&
                   !CoreBase.Game.User.ContainsUserHelpRequest(HelpType.Building, QueueData.QueueKey, QueueData.CityId);
        }
    }

    public override void HelpProcess()
    {
        SoundManager.Instance.PlaySoundByName("help_button", string.Empty);
        CoreBase.Server.Alliance.RequestConstructHelp(QueueData.CityId, QueueData.QueueKey);
    }
}
