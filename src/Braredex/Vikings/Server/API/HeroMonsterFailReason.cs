/*
 * Reasons a hero's attack on a monster fails, numbered 0 to 3.
 */
namespace Braredex.Vikings.Server.API
{
    public enum HeroMonsterFailReason
    {
        OnlyClanMemberCanAttack = 0,
        MonsterAlreadyDestroyed = 1,
        LifeOver = 2,
        HeroHaveNotEnoughEnergy = 3
    }
}
