/*
 * Reasons an attack on a power place is refused, numbered from 0.
 */
namespace Braredex.Vikings.Server.API
{
    public enum AttackFailReason
    {
        PowerPlaceDefanceOnlyClan = 0,
        OnlyClanMemberCanAttackPowerPlace = 1
    }
}
