/*
 * Unit types 0 to 4: spy, ram, citizen, guard battle machine and ship.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum UnitType
    {
        Spy = 0,
        Ram = 1,
        Citizen = 2,
        GuardBattleMachine = 3,
        Ship = 4
    }
}
