/// <summary>
/// The pages of the clan store: the market (bought with loyalty points) and the catalogue (ordered with
/// valour points); the values are AllianceMarketItem.MARKET_SUBSTATE and CATALOG_SUBSTATE.
/// </summary>
public enum AllianceMarketPage
{
    Market = 0,
    Catalogue = 1
}
