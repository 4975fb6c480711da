/*
 * Kind of value a march carries: hero, troop (also Army), exact or class troop value, count, user
 * or remaining time.
 */
namespace Braredex.Vikings.Server.API
{
    public enum MarchValueType
    {
        Hero = 0,
        Troop = 1,
        Army = Troop,
        TroopExactValue = 2,
        TroopClassValue = 3,
        Count = 4,
        User = 5,
        RemainTime = 6
    }
}
