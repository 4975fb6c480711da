/*
 * Groups of resource statistics: common, boosts, buildings and units, numbered 0 to 3.
 */
namespace Braredex.Vikings.Server.API.Dictionary.Enums
{
    public enum StatisticGroupType
    {
        ResourcesCommon = 0,
        ResourcesBoosts = 1,
        ResourcesBuildings = 2,
        ResourcesUnits = 3
    }
}
