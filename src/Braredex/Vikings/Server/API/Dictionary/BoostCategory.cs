/*
 * Categories of boosts, numbered 0 to 5 without aliases.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum BoostCategory
    {
        Special = 0,
        Wonder = 1,
        AllianceHelp = 2,
        Buyable = 3,
        CitySkin = 4,
        ResourcesAndGold = 5
    }
}
