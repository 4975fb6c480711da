/*
 * Item groups numbered 0 to 15 without gaps; None and Undefined share 0, which is also the default
 * for an unset group.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ItemGroup
    {
        None = 0,
        Undefined = None,
        Armored = 1,
        Bonus = 2,
        Booster = 3,
        Resource = 4,
        Treasure = 5,
        Bookmarks = 6,
        Premium = 7,
        Useful = 8,
        Forging = 9,
        Battle = 10,
        Doom = 11,
        Special = 12,
        ForAssault = 13,
        Locations = 14,
        FireExtraBar = 15
    }
}
