/// <summary>
/// Bank panel that plays the bank click sound, sets its caption and hosts a BankPanelContent.
/// </summary>
public class BankPanel : CaptionPanel
{
	protected override void CreateControls()
	{
		base.CreateControls();
		SoundManager.Instance.PlaySoundByName("bank_click");
		Caption = Language.Common.Bank;

		AddChild(IoCSetup.Resolve<BankPanelContent>());
	}
}
