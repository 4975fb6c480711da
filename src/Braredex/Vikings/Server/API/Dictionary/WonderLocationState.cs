/*
 * States of a wonder location, 0 to 18 without gaps or aliases. UnderAttack is declared among the
 * others but holds 18, the highest value, after BuildingCancel at 17.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum WonderLocationState
    {
        NotConstructed = 0,
        InProcess = 1,
        Broken = 2,
        Battle = 3,
        Protected = 4,
        UnderProtection = 5,
        Mobilization = 6,
        Capture = 7,
        BreakAttack = 8,
        FreeAttack = 9,
        Open = 10,
        OwnAll = 11,
        UnderAttack = 18,
        Free = 12,
        Active = 13,
        Behind = 14,
        NoWonder = 15,
        Building = 16,
        BuildingCancel = 17
    }
}
