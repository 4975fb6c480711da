/*
 * Kinds of alliance statistics: win rate, total plunder and fights won, numbered from 0.
 */
namespace Braredex.Vikings.Server.API
{
    public enum AllianceStatisticsType
    {
        WinRate = 0,
        PlunderTotal = 1,
        FightsWon = 2
    }
}
