using Braredex.Vikings.Server.API.Dictionary;

public class BoostShopPanel : CaptionPanel
{
    public BoostShopPanel()
        : base()
    {
    }

    // Create controls of this panel
    protected override void CreateControls()
    {
        base.CreateControls();

        var boostType = Data.Get<BoostType>("BoostType");
        
        Caption = (string)Language.Boosts.BoostsName[(int)boostType];
        // Fallback for boosts without a localized name
        if (string.IsNullOrEmpty(Caption))
        {
            Caption = boostType.ToString();
        }

        AddChild(IoCSetup.Resolve<BoostShopPanelContent>());
    }
}
