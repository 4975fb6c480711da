/*
 * Equipment kinds with several names each: head 0, body 1, feet 2, hands 3, weapon 4 and accessory
 * 5, then Materials 6 and Items 7. Aliases are equal values, so one switch cannot give them
 * separate cases.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ProtectionType
    {
        Helmet = 0,
        Head = Helmet,
        Hat = Helmet,
        Armor = 1,
        Body = Armor,
        Armour = Armor,
        Breastplate = Armor,
        Boots = 2,
        Foots = Boots,
        Leg = Boots,
        Foot = Boots,
        Gloves = 3,
        Hands = Gloves,
        Arm = Gloves,
        Weapon = 4,
        Weapons = Weapon,
        Right = Weapon,
        Amulet = 5,
        Accessory = Amulet,
        Jewelry = Amulet,
        Ornament = Amulet,
        Materials = 6,
        Items = 7
    }
}
