/// <summary>
/// Caption panel whose only content is the resolved armor list for jewel inlay.
/// </summary>
public class JewelryItemsPanel : CaptionPanel
{
    public JewelryItemsPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddChild(IoCSetup.Resolve<JewelryItemsPanelContent>());
    }
}
