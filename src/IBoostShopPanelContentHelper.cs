using DictionaryInfo;

/// <summary>
/// Вспомогательный класс для BoostShopPanelContent
/// </summary>
public interface IBoostShopPanelContentHelper
{
    void AddTopBorder(DynamicControl layout);
    void AddBottomBorder(DynamicControl layout);
    BuyableItem CreateBuyableItem(Item itemData);
}
