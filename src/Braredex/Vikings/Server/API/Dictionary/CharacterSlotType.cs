/*
 * A hero's equipment slots, numbered 1 to 6, so the default 0 matches no slot name.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum CharacterSlotType
    {
        Helmet = 1,
        Armor = 2,
        Weapon = 3,
        Boots = 4,
        AccessoryLeft = 5,
        AccessoryRight = 6
    }
}
