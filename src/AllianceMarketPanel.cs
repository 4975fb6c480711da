/*
 * Captioned store window that sets the store caption, runs the TopBorder hook (empty here) and
 * adds store content resolved from the container.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

public class AllianceMarketPanel : CaptionPanel
{
	public AllianceMarketPanel ()
	{
	}

	#region Protected Methods

    protected override void CreateControls()
    {
        base.CreateControls();
        Caption = Language.ClanStore_Dialog.Store;
        TopBorder();
        AddChild(IoCSetup.Resolve<AllianceMarketContent>());
    }

    protected virtual void TopBorder()
    {
        /* to implement in mobile application */
    }

    #endregion

}
