namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ItemAccessTypes
    {
        OnlyConsumeable = 0,
        Context = 1,
        AccountObject = 2,
        OnlyOwnedProducts = 3,
        DenyUse = 4,
        Unlockable = 5,
        Invisible = 6,
        Premium = 7,
        Sc = 8,
        Hidden = 9
    }
}
