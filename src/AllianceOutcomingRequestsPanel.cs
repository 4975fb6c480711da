/*
 * Window for outgoing join requests that resolves the same requests content with
 * MessageType.OutgoingJoinRequst and passes its counter updates out through UpdateCounters.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

public class AllianceOutcomingRequestsPanel : CaptionPanel
{
    public ParameterHandler<int> UpdateCounters;
	public AllianceOutcomingRequestsPanel () : base()
	{
	}

	#region Protected Methods
	
    protected override void CreateControls()
    {
        base.CreateControls();
        Caption = Language.Alliance_PlayerIn_SentInvitations_Screen.Win_Name;
        TopBorder();
        var control = IoCSetup.Resolve<AllianceRequestsPanelContent>(MessageType.OutgoingJoinRequst);
        control.UpdateCounters += UpdateCountersHandler;
        AddChild(control);
    }

    protected virtual void TopBorder()
    {
        /* to implement in mobile application */
    }
    #endregion

    #region Private method

    /// <summary>
    /// Relays the count only when something has subscribed, so a null field is never invoked.
    /// </summary>
    void UpdateCountersHandler(int count)
    {
        if (UpdateCounters != null)
            UpdateCounters(count);
    }

    #endregion
}
