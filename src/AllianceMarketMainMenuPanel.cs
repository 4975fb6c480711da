/// <summary>
/// Captioned clan store main panel; its virtual TopBorder hook runs before the IoC-resolved menu
/// content, created with a background, is added.
/// </summary>
public class AllianceMarketMainMenuPanel : CaptionPanel {
    public AllianceMarketMainMenuPanel() : base() { }

    protected override void CreateControls() {
        base.CreateControls();
        Caption = Language.ClanStore_Dialog.ClanStore;
        TopBorder();
        AddChild(IoCSetup.Resolve<AllianceMarketMainMenuPanelContent>(true));
    }
    protected virtual void TopBorder() { }
}
