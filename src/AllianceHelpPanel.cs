/// <summary>
/// Captioned panel whose content is the alliance help tabs control.
/// </summary>
public class AllianceHelpPanel : CaptionPanel
{
	public AllianceHelpPanel()
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		Caption = Language.Alliance_PlayerIn_HelpClan_Screen.Win_Name;
		AddChild(new AllianceHelpPanelContent());
	}
}
