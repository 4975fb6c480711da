/// <summary>
/// Speedup panel for one entry of the user's craft queue, keyed by the panel's QueueKey. Remaining
/// time comes from the local queue, and a use click sends the craft speedup request with item,
/// money flag and count. Craft success events refresh the scroll until Clean unsubscribes.
/// </summary>
public class CraftSpeedupPanel : SpeedupPanel
{
    protected override float RemainingTime
    {
        get
        {
            // The ContainsKey check means a key absent from the queue gives 0 remaining time
            // instead of an indexer lookup.
            var craft = CoreBase.Game.User.CraftQueue.ContainsKey(Data.QueueKey) ? CoreBase.Game.User.CraftQueue[Data.QueueKey] : null;
            return craft != null ? craft.RemainingTime : 0f;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        
        CoreBase.Server.Craft.SuccessSpeedUp += CraftSuccessSpeedUp;
    }

    public override void Clean()
    {
        base.Clean();
        
        CoreBase.Server.Craft.SuccessSpeedUp -= CraftSuccessSpeedUp;
    }

    private void CraftSuccessSpeedUp(UpdateTypes type, Data.CraftEventData data)
    {
        UpdateScroll();
    }

    protected override SpeedupBlock AddSpeedupBlock()
    {
        var block = new CraftSpeedupBlock();
        _background.AddChild(block);

        return block;
    }

    protected override void UseClickHandler(BaseItem.UseItemData data)
    {
        CoreBase.Server.Craft.SpeedupCraft(Data.CityId, Data.QueueKey, data.Item.Id, data.Money, data.Count);
        // Marks the use as handled once the request is sent, without waiting for the server's
        // reply.
        data.Result = true;
    }
}
