namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum CharacterSlotType
    {
        Helmet = 0,
        Armor = 1,
        Boots = 2,
        Weapon = 3,
        AccessoryLeft = 4,
        AccessoryRight = 5
    }
}
