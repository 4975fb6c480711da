/*
 * Resource kinds 0 to 21 without gaps; None and Null share 0. Upper-case names such as GOLD and
 * WOOD are values separate from Gold and Wood, so the two spellings never compare equal.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ResourceType
    {
        None = 0,
        Null = None,
        Wood = 1,
        Stone = 2,
        Metal = 3,
        Food = 4,
        Silver = 5,
        Gold = 6,
        Iron = 7,
        Resource5 = 8,
        GOLD = 9,
        FOOD = 10,
        WOOD = 11,
        METAL = 12,
        STONE = 13,
        SILVER = 14,
        VictoryPoints = 15,
        Rune = 16,
        Tar = 17,
        PALADIUM = 18,
        MONEY = 19,
        Bronze = 20,
        Ore = 21
    }
}
