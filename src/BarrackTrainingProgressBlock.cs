/*
 * Shows a progress bar for the first entry in a city's unit training queue. It shows the remaining
 * time, a cancel action that asks for confirmation before deleting that entry on the server, and a
 * speed-up action. UnitsUpdated picks the queue entry and fills the texts. UpdateProgressTime then
 * reads the stored entry to refresh the time, the fill and the enabled flag. Both methods first
 * call Visibility, which hides the block when Data is null or the city's queue is empty.
 */
using EZData;
using System.Linq;

public class BarrackTrainingProgressBlock : ProgressBlock
{
    /// <summary>
    /// Head of the city's UnitsQueue, taken in UnitsUpdated. It stays null until then, so
    /// UpdateProgressTime skips its work before the first fill.
    /// </summary>
    protected Data.UnitData _queueData;
    private readonly Property<bool> _isEnabledProperty = new Property<bool>();

    public Property<bool> IsEnabledProperty { get { return _isEnabledProperty; } }

    public bool IsEnabled
    {
        get { return IsEnabledProperty.GetValue(); }
        set { IsEnabledProperty.SetValue(value); }
    }

    public BarrackTrainingProgressBlock() : base("BuildingsPanel/Barrack/Train/BarrackUnitTrainProgressBlock") { }

    protected override void CreateControls()
    {
        base.CreateControls();

        UnitsUpdated();
    }

    public override void CancelClick()
    {
        base.CancelClick();

        string yse = Language.Common.Yes;

        // The confirm callback closes the dialog, then sends DeleteQueue for the stored entry's
        // key. The decline callback plays a close sound and only closes the dialog.
        PanelManager.OpenAlertDialog(Language.SpeedUpProcess_Dialog.ProgressOfPerformance, Language.Message.YouSureYouWantToCancelTrainingOfWarriors, () =>
        {
            PanelManager.Back();
            CoreBase.Server.Unit.DeleteQueue(Data.CityId, _queueData.QueueKey);
        }, yse, () =>
        {
            SoundManager.Instance.PlaySoundByName("window_close");
            PanelManager.Back();
        }, Language.Common.Noo);
    }

    public override void BoostClick()
    {
        base.BoostClick();

        PanelManager.ShowUnitTrainingSpeedup(Data.CityId, _queueData.QueueKey);
    }

    protected override void UpdateProgressTime()
    {
        base.UpdateProgressTime();

        if (!Visibility())
        {
            return;
        }

        if (_queueData == null)
        {
            return;
        }

        // Enabled only while more than 3 seconds remain: 4 enables it, 3 or less disables it.
        IsEnabled = _queueData.RemainingTime > 3;

        TimeLeft = Helper.SecondsToString(_queueData.RemainingTime, " ");
        // Fill value is elapsed time over total time, taken from the same stored entry as
        // TimeLeft.
        ScrollValue = (_queueData.TotalTime - _queueData.RemainingTime) / _queueData.TotalTime;
    }

    protected override void UnitsUpdated()
    {
        base.UnitsUpdated();

        if (!Visibility())
        {
            return;
        }

        CityData cityData = CoreBase.Game.User.GetCity(Data.CityId);
        // Visibility returned true only for a non-empty queue, so First always has an entry here.
        _queueData = cityData.UnitsQueue.First().Value;

        // The formatted count is passed into the localized Training format string, and each part
        // is wrapped in its own colour tag.
        Title = string.Format("[E4BB5A]" + Language.Barracks_Dialog.Training + "[-]", "[FFE49C]" + Helper.FormatNumberWithSeparator(_queueData.Count, 0) + "[-]"); 
        Description = Language.Barracks_Dialog.Training;
        CancelButtonText = Language.Common.Cancel;
        BoostButtonText = Language.Common.SpeedUp;
    }

    private bool Visibility()
    {
        if (Data == null)
        {
            return Visible = false;
        }

        CityData cityData = CoreBase.Game.User.GetCity(Data.CityId);

        // A non-empty queue shows the block at once; the branches below are reached only with an
        // empty queue, where every result is false.
        if (cityData.UnitsQueue.Count > 0)
        {
            bool result = cityData.UnitsQueue.Count != 0;
            return Visible = result;
        }

        if (!(ParentPanel is BuildingPanel))
        {
            bool result = cityData.UnitsQueue.Count != 0;
            return Visible = result;
        }

        // With an empty queue inside a BuildingPanel, the panel is switched to tab 1 before this
        // block hides itself.
        BuildingPanel buildingPanel = ParentPanel as BuildingPanel;
        buildingPanel.SetTab(1);

        bool result1 = cityData.UnitsQueue.Count != 0;
        return Visible = result1;
    }
}
