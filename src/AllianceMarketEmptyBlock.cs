/*
 * Message block shown when the market list is empty; its order button label is bound through a
 * property, and Order steps back before opening the catalogue panel.
 */
using Data;

public class AllianceMarketEmptyBlock : MessageBlock
{
    public AllianceMarketEmptyBlock(string text, string prefab = "AlliancePanel/AllianceMarket/AllianceCatalogEmptyBlock") : base(text, prefab)
    { }

    private readonly EZData.Property<string> _privateOrderButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> OrderButtonTextProperty { get { return _privateOrderButtonTextProperty; } }
    public string OrderButtonText { get { return OrderButtonTextProperty.GetValue(); } set { OrderButtonTextProperty.SetValue(value); } }
    public void Order()
    {
        // PanelManager.Back runs before the catalogue is opened with fresh empty PanelData.
        PanelManager.Back();
        PanelManager.Instance.OpenPanel(typeof(AllianceCatalogPanel), new PanelData());
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        OrderButtonText = Language.Common.Procure;
        UnitsUpdated();
    }
}
