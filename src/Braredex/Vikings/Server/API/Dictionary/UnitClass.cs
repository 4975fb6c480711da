/*
 * Unit classes numbered 0 to 5 without aliases.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum UnitClass
    {
        Inf = 0,
        Base = 1,
        Siege = 2,
        Ballista = 3,
        Warrior = 4,
        Spy = 5
    }
}
