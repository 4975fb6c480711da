/*
 * Bonus ids; only HeroRestBonus is named, at 0, which is also the default.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum BonusId
    {
        HeroRestBonus = 0
    }
}
