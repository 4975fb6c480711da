/*
 * Hero state: none, free (also INGROUP, City) or busy (also Travel, OnMarch).
 */
namespace Braredex.Vikings.Server.API
{
    public enum HeroStateType
    {
        None = 0,
        Free = 1,
        INGROUP = Free,
        City = Free,
        Busy = 2,
        Travel = Busy,
        OnMarch = Busy
    }
}
