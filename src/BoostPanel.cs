/*
 * Captioned panel titled with the boosts label; its body is a BoostPanelContent resolved from the
 * IoC container.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class BoostPanel : CaptionPanel 
{
    public BoostPanel() : base()
    {
    }

    protected override void CreateControls() 
    {
		base.CreateControls();
		Caption = Language.Common.Boosts;

        AddChild( IoCSetup.Resolve<BoostPanelContent>() );
	}
}
