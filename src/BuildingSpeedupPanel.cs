/// <summary>
/// Speedup panel for a building construction or demolition queue. The "isDestroy" flag in the panel
/// data chooses which queue data is read for the remaining time and which server call spends the
/// item or money. It subscribes to the building speedup success event in CreateControls and
/// unsubscribes in Clean, and it refreshes the scroll list after each success.
/// </summary>
public class BuildingSpeedupPanel : SpeedupPanel
{
    protected override float RemainingTime
    {
        get
        {
            var isDestroy = Data.Get<bool>("isDestroy");
            var queue = isDestroy ? DataHelper.GetBuildingDestroyData(Data.QueueKey, Data.CityId) : DataHelper.GetBuildingQueueData(Data.QueueKey, Data.CityId);
            // A queue entry that can't be found, for example one that has already finished,
            // reports 0 remaining time.
            return queue != null ? queue.RemainingTime : 0f;
        }
    }
    
    protected override void CreateControls()
    {
        base.CreateControls();
        CoreBase.Server.Building.SuccessSpeedUp += BuildingSuccessSpeedUp;
    }

    public override void Clean()
    {
        base.Clean();
        
        CoreBase.Server.Building.SuccessSpeedUp -= BuildingSuccessSpeedUp;
    }

    private void BuildingSuccessSpeedUp(UpdateTypes type, Data.BuildingEventData data)
    {
        UpdateScroll();
    }
    
    protected override SpeedupBlock AddSpeedupBlock()
    {
        var block = new BuildingSpeedupBlock();
        _background.AddChild(block);

        return block;
    }

    protected override void UseClickHandler(BaseItem.UseItemData data)
    {
        // Must use the same "isDestroy" key as RemainingTime, so the request goes to the queue
        // whose time is being shown.
        if (Data.Get<bool>("isDestroy"))
        {
            CoreBase.Server.Building.DestroySpeedUp(Data.CityId, Data.QueueKey, data.Item.Id, data.Money, data.Count);
        }
        else
        {
            CoreBase.Server.Building.SpeedUp(Data.CityId, Data.QueueKey, data.Item.Id, data.Money, data.Count);
        }
        
        // Result is set as soon as the request is sent, and the server's answer arrives later
        // through SuccessSpeedUp.
        data.Result = true;
    }
}
