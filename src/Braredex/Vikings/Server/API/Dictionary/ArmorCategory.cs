/*
 * Two armor categories: Player, Armor and Standart share 0, and Invader, Weapon and Monster share
 * 1.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ArmorCategory
    {
        Player = 0,
        Armor = Player,
        Standart = Player,
        Invader = 1,
        Weapon = Invader,
        Monster = Invader
    }
}
