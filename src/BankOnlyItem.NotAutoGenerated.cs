/// <summary>
/// Shop item that loads its image as soon as its controls are built, with buy button and price
/// hidden.
/// </summary>
public class BankOnlyItem : ShopItem
{
    public BankOnlyItem() : base("BankOnlyItem")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        LoadImage();
    }

    protected override void InitVisibility()
    {
        BuyButtonVisible = false;
        PriceVisible = false;
    }
}
