/// <summary>
/// Speedup panel for the hospital recovery queue. It reads remaining time for the user's current
/// city but sends the speedup with the panel's CityId and QueueKey. On Clean it also calls an
/// optional "changeVisibility" callback from the panel data, then unsubscribes from the recovery
/// success event.
/// </summary>
public class HospitalSpeedupPanel : SpeedupPanel
{
    protected override float RemainingTime
    {
        get
        {
            // Uses CoreBase.Game.User.CurrentCityId, not Data.CityId as UseClickHandler does, so
            // the two match only when the panel was opened for the current city.
            var recovery = DataHelper.GetRecoveryQueueData(CoreBase.Game.User.CurrentCityId);
            return recovery != null ? recovery.RemainingTime : 0f;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        
        CoreBase.Server.Recovery.SuccessSpeedUp += RecoverySuccessSpeedUp;
    }
	public override void Clean()
	{
		base.Clean();
		// Both a missing key and a stored null handler are skipped, so the callback is optional.
		if (Data.Contain("changeVisibility")) 
		{
			var callEmpty = Data.Get<EmptyHandler>("changeVisibility");
			if (callEmpty != null)
				callEmpty();
		}
		// Unsubscribing after the callback keeps the refresh handler from outliving the panel.
		CoreBase.Server.Recovery.SuccessSpeedUp -= RecoverySuccessSpeedUp;
	}

    private void RecoverySuccessSpeedUp(UpdateTypes type, Data.RecoveryEventData data)
    {
        UpdateScroll();
    }

    protected override SpeedupBlock AddSpeedupBlock()
    {
        var block = new HospitalSpeedupBlock();
        _background.AddChild(block);

        return block;
    }

    protected override void UseClickHandler(BaseItem.UseItemData data)
    {
        CoreBase.Server.Recovery.Speedup(Data.CityId, Data.QueueKey, data.Item.Id, data.Money, data.Count);
        data.Result = true;
    }
}
