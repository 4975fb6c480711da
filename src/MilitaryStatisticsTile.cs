/*
 * Military-category statistics tile; the first argument is the category and the second the item
 * type, whatever the parameter names say.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class MilitaryStatisticsTile : StatisticsTile
{
    public MilitaryStatisticsTile(StatisticCategoryType itemType, StatisticsItemType type)
        : base(itemType, type)
    {
    }
}
