/*
 * Bonus-category statistics tile that passes both types unchanged to StatisticsTile.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class BonusStatisticsTile : StatisticsTile
{
    public BonusStatisticsTile(StatisticCategoryType type, StatisticsItemType itemType)
        : base(type, itemType)
    {
    }
}
