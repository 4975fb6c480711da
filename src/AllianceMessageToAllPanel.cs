/*
 * Captioned window for the message-to-all form that sets the caption, runs the TopBorder hook
 * (empty here) and adds content resolved from the container.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

public class AllianceMessageToAllPanel : CaptionPanel
{
	public AllianceMessageToAllPanel ()
	{
	}

    #region Protected Methods
    
    protected override void CreateControls()
    {
        base.CreateControls();
        Caption = Language.Alliance_PlayerIn_MessageToAllClanParticipants_Screen.Win_Name;
        TopBorder();
        AddChild(IoCSetup.Resolve<AllianceMessageToAllPanelContent>());
    }

    protected virtual void TopBorder()
    {
        /* to implement in mobile application */
    }
    #endregion
}
