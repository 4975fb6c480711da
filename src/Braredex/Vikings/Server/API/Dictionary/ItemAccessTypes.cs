/*
 * Item access kinds 0 to 5: Premium, OnlyConsumeable, OnlyOwnedProducts and Sc all share 0, and
 * Hidden is an alias of Invisible.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ItemAccessTypes
    {
        Premium = 0,
        OnlyConsumeable = Premium,
        OnlyOwnedProducts = Premium,
        Sc = Premium,
        Context = 1,
        AccountObject = 2,
        DenyUse = 3,
        Unlockable = 4,
        Invisible = 5,
        Hidden = Invisible
    }
}
