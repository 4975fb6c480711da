/// <summary>
/// Speedup panel for jewel craft queue entries, keyed by QueueKey. Unlike the plain craft panel, it
/// sets DontCleanPanel and backs out through PanelManager.DelayedBack when the entry is already
/// gone at creation. A use plays a sound and sends the jewel speedup, and it shares the craft
/// success event for scroll refreshes.
/// </summary>
public class JewleryCraftSpeedupPanel : SpeedupPanel
{
    protected override float RemainingTime
    {
        get
        {
            var craft = CoreBase.Game.User.JewelCraftQueue.ContainsKey(Data.QueueKey) ? CoreBase.Game.User.JewelCraftQueue[Data.QueueKey] : null;
            return craft != null ? craft.RemainingTime : 0f;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        DontCleanPanel = true;
        
        CoreBase.Server.Craft.SuccessSpeedUp += CraftSuccessSpeedUp;

        // An entry missing at this point would leave nothing to speed up and a remaining time of
        // 0, so the panel goes back.
        if (!CoreBase.Game.User.JewelCraftQueue.ContainsKey(Data.QueueKey))
        {
            PanelManager.DelayedBack();
        }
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
        var block = new JewelryCraftSpeedupBlock();
        _background.AddChild(block);

        return block;
    }

    protected override void UseClickHandler(BaseItem.UseItemData data)
    {
        // The sound plays before the request is sent, so it is heard even if the server later
        // rejects the use.
        SoundManager.Instance.PlaySoundByName("apply_subject", string.Empty);
        // Unlike SpeedupCraft, this request carries no item count.
        CoreBase.Server.Craft.SpeedupJewelCraft(Data.CityId, Data.QueueKey, data.Item.Id, data.Money);
        data.Result = true;
    }
}
