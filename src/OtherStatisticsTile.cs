/*
 * Other-category statistics tile that adds no behaviour beyond StatisticsTile.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class OtherStatisticsTile : StatisticsTile
{
    public OtherStatisticsTile(StatisticCategoryType type, StatisticsItemType itemType)
        : base(type, itemType)
    {
    }
}
