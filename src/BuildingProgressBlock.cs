/*
 * Shows the progress of a building's construction, upgrade or demolition, along with the cancel,
 * speed-up, free-completion and alliance-help actions. BuildingsUpdated looks up the building's
 * queue and demolition entries, keeps one in _queueData and sets _isUpgrade and _isConstruct.
 * UpdateProgressTime and the click handlers then read those fields. Cancelling opens a
 * confirmation dialog tracked by _isCancelDialog; a confirmed cancel clears _queueData and waits
 * for the server command to end before playing a sound.
 */
using Data;

public class BuildingProgressBlock : ProgressBlock
{
    /// <summary>
    /// True while the tracked entry comes from the building queue (construction or upgrade) and
    /// false for demolition; it decides between QueueKey and DestroyKey in every server call.
    /// </summary>
    private bool _isUpgrade;
    /// <summary>
    /// True when the queued level is 1, meaning the building is being constructed rather than
    /// upgraded.
    /// </summary>
    private bool _isConstruct;
    /// <summary>
    /// Current queue or demolition entry. It is null before the first update and after a confirmed
    /// cancel, which makes the boost, free-boost and help handlers return early.
    /// </summary>
    private BuildingData _queueData;

    /// <summary>
    /// Set while the cancel confirmation is open; it blocks a second dialog and lets
    /// BuildingsUpdated close the dialog if the process ends first.
    /// </summary>
    private bool _isCancelDialog;

    public BuildingProgressBlock()
        : base("Blocks/Progress")
    {
    }

    protected override void BuildingsUpdated()
    {
        base.BuildingsUpdated();
        // Skips the refresh while the panel is being cleaned.
        if (Data == null || IsPanelCleaning)
            return;

        var building = Data.Get<BuildingData>("buildingData");
        if (building == null)
        {
            Visible = false;
            return;
        }

        var queueData = DataHelper.GetQueueBuilding(building.Key, Data.CityId);
        var destroyData = DataHelper.GetDestroyBuilding(building.Key, Data.CityId);
        // Both entries vanished while the cancel dialog was open, so the dialog is closed.
        if (queueData == null && destroyData == null && _isCancelDialog)
        {
            PanelManager.Back();
            _isCancelDialog = false;
        }

        // The building no longer exists in the city, so all panels are closed.
        if (DataHelper.GetBuildingData(building.Key, Data.CityId) == null)
        {
            PanelManager.CloseAll();
            return;
        }

        Visible = queueData != null || destroyData != null;

        if (!Visible)
            return;

        if (queueData != null)
        {
            _queueData = queueData;
            _isUpgrade = true;
            // Example: a queue entry with Level 1 is titled as construction, while one with Level
            // 4 says the building is improved up to level 4.
            if (_queueData.Level == 1)
            {
                Title = string.Format(Language.BuildingInfo.BuildingsConstructionInProgress,
                                      Language.Buildings.Name[building.Building.Id].Value);
                _isConstruct = true;
            }
            else
            {
                Title = string.Format(Language.SpeedUpProcess_Dialog.BuildingIsImprovedUpToLevel,
                                      Language.Buildings.Name[building.Building.Id].Value,
                                      _queueData.Level);
                _isConstruct = false;
            }
        }
        else
        {
            // Demolition entries reuse _queueData; only _isUpgrade tells the two kinds apart.
            _queueData = destroyData;
            _isUpgrade = false;
            _isConstruct = false;
            Title = Language.BuildingInfo.BuildingsRemovalInProgress;
        }
        Description = Language.BuildingInfo.ProgressOfPerformance;
    }

    protected override void UpdateProgressTime()
    {
        if (_queueData == null)
            return;

        // Free completion is offered once the remaining time drops below the free speed-up
        // allowance, and help is then hidden.
        FreeBoostEnabled = _queueData.RemainingTime < DataHelper.GetFreeSpeedupSeconds();
        TimeSeconds = _queueData.RemainingTime;
        // Progress is (total − remaining) / total; with total 100 and remaining 25 this is 75 /
        // 100.
        ScrollValue = (_queueData.TotalTime - _queueData.RemainingTime) / _queueData.TotalTime;
        HelpEnabled = !FreeBoostEnabled && IsHelpAvailable && CoreBase.Game.User.Alliance != null &&
                      CoreBase.Game.User.Alliance.Id > 0;
    }

    public override void CancelClick()
    {
        base.CancelClick();
        if (_isCancelDialog)
            return;

        _isCancelDialog = true;

        // The message is chosen from the flags: construction cancel, upgrade cancel, or demolition
        // cancel.
        PanelManager.OpenAlertDialog(new PanelManager.AlertDialogData
                                         {
                                             Caption = Description,
                                             Text =
                                                 _isUpgrade
                                                     ? (_isConstruct
                                                            ? Language.Message
                                                                      .YouSureYouWantToCancelConstructionOfBuilding
                                                            : Language.Message
                                                                      .YouSureYouWantToCancelImprovementOfBuilding)
                                                     : Language.Message.YouSureYouWantToCancelDemolitionOfBuilding,
                                             YesText = Language.Common.Yes,
                                             NoText = Language.Common.Noo,
                                             NoAction = () =>
                                                            {
                                                                _isCancelDialog = false;
                                                                SoundManager.Instance.PlaySoundByName("window_close", false);
                                                                PanelManager.Back();
                                                            },
                                             YesAction = () =>
                                                             {
                                                                 // Clearing the flag before closing keeps
                                                                 // BuildingsUpdated from closing another panel on
                                                                 // behalf of this dialog.
                                                                 _isCancelDialog = false;
                                                                 PanelManager.Back();
                                                                 if (_queueData == null || Data == null)
                                                                     return;

                                                                 if (_isUpgrade)
                                                                 {
                                                                     CoreBase.Server.Building.Cancel(Data.CityId,
                                                                                                     _queueData.QueueKey);
                                                                 }
                                                                 else
                                                                 {
                                                                     CoreBase.Server.Building.DestroyCancel(
                                                                         Data.CityId,
                                                                         _queueData.
                                                                             DestroyKey);
                                                                 }
                                                                 // Dropping the entry disables boost, free-boost and
                                                                 // help until the next BuildingsUpdated; the handler
                                                                 // below plays the cancel sound when the server
                                                                 // command ends.
                                                                 _queueData = null;
                                                                 Server.BasePlugin.Waiting +=
                                                                     WaitCancelCommandHandler;
                                                             },
                                             CloseAction = () =>
                                                           {
                                                               _isCancelDialog = false;
                                                           }
                                         });
    }

    private void WaitCancelCommandHandler(string message, CommandWaitingType command, int error)
    {
        // Unsubscribes on the first notification of any type, so the sound plays only if that
        // first notification is End.
        Server.BasePlugin.Waiting -= WaitCancelCommandHandler;
        if (command != CommandWaitingType.End)
            return;

        SoundManager.Instance.PlaySoundByName("action_canceled", string.Empty);
    }

    public override void BoostClick()
    {
        base.BoostClick();
        if (_queueData == null)
            return;
        // A demolition speed-up passes the demolition key with the extra flag set to true.
        if (_isUpgrade)
            PanelManager.ShowBuildingSpeedup(Data.CityId, _queueData.QueueKey);
        else
            PanelManager.ShowBuildingSpeedup(Data.CityId, _queueData.DestroyKey, true);
    }

    public override void FreeBoostClick()
    {
        base.FreeBoostClick();
        // Skips the request when the entry reports free acceleration as disabled.
        if (_queueData == null || _queueData.FreeAccelerateDisabled())
            return;

        if (_isUpgrade)
            CoreBase.Server.Building.Complete(Data.CityId, _queueData.QueueKey);
        else
            CoreBase.Server.Building.DestroyComplete(Data.CityId, _queueData.DestroyKey);
    }

    public override bool IsHelpAvailable
    {
        get
        {
            // Help applies only to construction or upgrade, and only when the user has no help
            // request yet for this queue key and city.
            if (!_isUpgrade ||
                _queueData == null ||
                CoreBase.Game.User == null)
                return false;
            return
                !CoreBase.Game.User.ContainsUserHelpRequest(Braredex.Vikings.Server.API.Dictionary.HelpType.Building,
                                                            _queueData.QueueKey,
                                                            _queueData.CityId);
        }
    }

    public override void HelpClick()
    {
        // The sound plays even when there is no entry to ask help for.
        SoundManager.Instance.PlaySoundByName("help_button", string.Empty);
        if (_queueData == null)
            return;
        CoreBase.Server.Alliance.RequestConstructHelp(_queueData.CityId, _queueData.QueueKey);
    }
}
