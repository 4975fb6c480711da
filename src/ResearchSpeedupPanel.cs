/// <summary>
/// Speedup panel for a research queue entry, looked up by queue key alone. The speedup request
/// likewise carries no city id. Remaining time falls back to 0 when the entry is gone, and research
/// success events refresh the scroll between CreateControls and Clean.
/// </summary>
public class ResearchSpeedupPanel : SpeedupPanel
{
    protected override float RemainingTime
    {
        get
        {
            var research = DataHelper.GetResearchQueueData(Data.QueueKey);
            return research != null ? research.RemainingTime : 0f;
        }
    }
    
    protected override void CreateControls()
    {
        base.CreateControls();
        CoreBase.Server.Research.SuccessSpeedUp += ResearchSuccessSpeedUp;
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Server.Research.SuccessSpeedUp -= ResearchSuccessSpeedUp;
    }

    private void ResearchSuccessSpeedUp(UpdateTypes type, Data.ResearchEventData data)
    {
        UpdateScroll();
    }
    
    protected override SpeedupBlock AddSpeedupBlock()
    {
        var block = new ResearchSpeedupBlock();
        _background.AddChild(block);

        return block;
    }

    protected override void UseClickHandler(BaseItem.UseItemData data)
    {
        // Research is keyed only by QueueKey here, unlike the other panels, which also pass
        // Data.CityId.
        CoreBase.Server.Research.SpeedUp(Data.QueueKey, data.Item.Id, data.Money, data.Count);
        data.Result = true;
    }
}
