/// <summary>
/// Captioned panel that shows the alliance item catalogue content, with an overridable hook for a
/// top border.
/// </summary>
public class AllianceCatalogPanel : CaptionPanel
{
    public AllianceCatalogPanel() { }

    protected override void CreateControls()
    {
        base.CreateControls();
        Caption = Language.ClanStore_Dialog.ItemCatalogue;
        TopBorder();
        AddChild(IoCSetup.Resolve<AllianceCatalogContent>());
    }

    protected virtual void TopBorder() { }
}
