/// <summary>
/// Progress block for one unit type's training queue entry, chosen by "unitId" in Data.
/// UnitsUpdated finds that entry and hides the block when there is none; if the cancel dialog is
/// open at that point, it closes it. UpdateProgressTime refreshes the time and fill from the stored
/// entry. _dialogVisible stops a second cancel dialog from opening and is cleared by either answer
/// or when the entry disappears.
/// </summary>
public class UnitProgressBlock : ProgressBlock
{
    protected Data.UnitData _queueData;
    private bool _dialogVisible;
    protected UnitProgressBlock(string prefabName = "Blocks/Progress") : base(prefabName)
    {
    }

    protected override void UnitsUpdated()
    {
        base.UnitsUpdated();

        Braredex.Vikings.Server.API.Dictionary.UnitId unitTypeId = Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId");

        if (unitTypeId == Braredex.Vikings.Server.API.Dictionary.UnitId.Unknown)
        {
            return;
        }

        // Looked up through the indexer, and a null result hides the block.
        DictionaryInfo.Unit unit = CoreBase.Game.Dictionary.Units[unitTypeId];

        if (unit == null)
        {
            Visible = false;
            return;
        }

        _queueData = DataHelper.GetUnitQueueData( Data.CityId , unitTypeId);
        Visible = !(_queueData == null);

        if (!Visible)
        {
            // When the entry vanished while the confirm dialog was up, Back dismisses that dialog.
            if (_dialogVisible)
            { 
                PanelManager.Back();
            }

            _dialogVisible = false;

            return;
        }

        if (_queueData != null)
        {
            Description = string.Format(Language.SpeedUpProcess_Dialog.TrainingWarriorInProgress, unit.Name, Helper.FormatNumberWithSeparator(_queueData.Count, 0));
        }
    }

    protected override void UpdateProgressTime()
    {
        if (_queueData == null)
        {
            return;
        }

        TimeLeft = Helper.SecondsToString(_queueData.RemainingTime, " ");
        ScrollValue = (_queueData.TotalTime - _queueData.RemainingTime) / _queueData.TotalTime;
    }

    public override void CancelClick()
    {
        // A dialog is already open, so a repeated click does nothing.
        if (_dialogVisible)
        {
            return;
        }

        _dialogVisible = true;

        string yse = Language.Common.Yes;

        PanelManager.OpenAlertDialog(PanelCaption, Language.Message.YouSureYouWantToCancelTrainingOfWarriors, () =>
        {
            _dialogVisible = false;
            PanelManager.Back();
            CoreBase.Server.Unit.DeleteQueue(Data.CityId, _queueData.QueueKey);
        }, yse, () =>
        {
            _dialogVisible = false;
            SoundManager.Instance.PlaySoundByName("window_close");
            PanelManager.Back();
        }, Language.Common.Noo);
    }

    public override void BoostClick()
    {
        PanelManager.ShowUnitTrainingSpeedup(Data.CityId, _queueData.QueueKey);
    }
}
