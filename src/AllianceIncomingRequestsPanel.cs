/*
 * Shows a captioned window of incoming join requests. CreateControls resolves the shared requests
 * content with MessageType.IncomingJoinRequst and relays that content's UpdateCounters calls
 * through this panel's own UpdateCounters field.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

public class AllianceIncomingRequestsPanel : CaptionPanel
{
    public ParameterHandler<int> UpdateCounters;
	public AllianceIncomingRequestsPanel () : base()
	{
	}

	#region Protected Method
	
    protected override void CreateControls()
    {
        base.CreateControls();
        Caption = Language.Alliance_PlayerIn_ApplicationsForMembership_Screen.Win_Name;
        TopBorder();
        AllianceRequestsPanelContent control = IoCSetup.Resolve<AllianceRequestsPanelContent>(MessageType.IncomingJoinRequst);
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
    /// Forwards the content's count unchanged; with no subscriber the count is dropped.
    /// </summary>
    void UpdateCountersHandler(int count)
    {
        if(UpdateCounters != null)
            UpdateCounters(count);
    }

    #endregion
}
