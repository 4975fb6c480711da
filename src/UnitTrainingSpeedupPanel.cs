/*
 * Speedup panel for a unit training queue entry found by Data.CityId and Data.QueueKey. It listens
 * for unit speedup success events only between CreateControls and Clean, and each success re-marks
 * the suitable item. Created is raised from Clean, after the unsubscribe.
 */
using Braredex.Vikings.Server.API;

public class UnitTrainingSpeedupPanel : SpeedupPanel
{
    public event EmptyHandler Created;

    protected override float RemainingTime
    {
        get
        {
            var data = DataHelper.GetUnitQueueData(Data.CityId, Data.QueueKey);
            // Missing queue data gives 0, which closes the panel on the next frame update.
            return data != null ? data.RemainingTime : 0;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        CoreBase.Server.Unit.SuccessSpeedUp += UnitsSuccessSpeedUp;
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Server.Unit.SuccessSpeedUp -= UnitsSuccessSpeedUp;

        // Raised when the panel is cleaned, not when it is built.
        if (Created != null)
            Created();
    }

    private void UnitsSuccessSpeedUp(UpdateTypes type, Data.UnitEventData data)
    {
        UpdateScroll();
    }

    protected override SpeedupBlock AddSpeedupBlock()
    {
        var result = new UnitTrainingSpeedupBlock();
        _background.AddChild(result);
        return result;
    }

    protected override void UseClickHandler(BaseItem.UseItemData data)
    {
        CoreBase.Server.Unit.Speedup(Data.CityId, Data.QueueKey, data.Item.Id, data.Money, data.Count);
        data.Result = true;
    }
}
