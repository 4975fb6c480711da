/*
 * Speedup panel for the task queue entry named by Data.QueueKey. It subscribes to the task speedup
 * success event in CreateControls and unsubscribes in Clean, and each success re-marks the
 * suitable item. A missing Data or task gives a remaining time of 0, which closes the panel.
 */
using Braredex.Vikings.Server.API;
using UnityEngine;

public class TaskSpeedupPanel : SpeedupPanel
{
    protected override float RemainingTime
    {
        get
        {
            if (Data == null)
                return 0;

            var data = DataHelper.GetTaskData(Data.QueueKey);

            return data != null ? data.RemainingTime : 0;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        CoreBase.Server.Task.SuccessSpeedUp += TaskSuccessSpeedUp;
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Server.Task.SuccessSpeedUp -= TaskSuccessSpeedUp;
    }

    private void TaskSuccessSpeedUp(UpdateTypes type, Data.TaskEventData data)
    {
        // Remaining time has changed, so the suitable item may differ.
        UpdateScroll();
    }

    protected override SpeedupBlock AddSpeedupBlock()
    {
        var result = new TaskSpeedupBlock();
        _background.AddChild(result);
        return result;
    }

    protected override void UseClickHandler(BaseItem.UseItemData data)
    {
        CoreBase.Server.Task.SpeedupTask(Data.QueueKey, data.Item.Id, data.Money, data.Count);
        // Marks the use as handled as soon as the request is issued.
        data.Result = true;
    }
}
