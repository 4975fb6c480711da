/// <summary>
/// Research-panel price holder that reuses the building improve price holder unchanged.
/// </summary>
public class ResearchImproveBlockPriceHolder : BuildingImproveBlockPriceHolder
{
    public ResearchImproveBlockPriceHolder()
    {
    }
}
