/// <summary>
/// Captioned panel for the clan store purchase history, holding one IoC-resolved
/// AllianceMarketHistoryContent.
/// </summary>
public class AllianceMarketHistoryPanel : CaptionPanel {
    public AllianceMarketHistoryPanel() { }

    protected override void CreateControls() {
        base.CreateControls();
        Caption = Language.ClanStore_Dialog.ClanPurchaseHistory;
        AddChild(IoCSetup.Resolve<AllianceMarketHistoryContent>());
    }
}
