/*
 * Building types with fixed numeric values, Undefined being 0.
 */
namespace DictionaryInfo
{
    public enum BuildingType
    {
        Undefined = 0,
        Castle = 1,
        Academy = 2,
        CommandCenter = 3,
        Embassy = 4,
        Storage = 5,
        Watchtower = 6,
        Wall = 7,
        Forge = 8,
        Market = 9,
        Barracks = 10,
        Food = 11,
        Wood = 12,
        Stone = 13,
        Metal = 14,
        Manor = 15,
        PalaceWarrior = 16,
        Hospital = 17,
        MilitaryBlock = 18,
        /// <summary>
        /// Jewelry has no explicit value, so it takes 19, one more than MilitaryBlock.
        /// </summary>
        Jewelry
    }
}
