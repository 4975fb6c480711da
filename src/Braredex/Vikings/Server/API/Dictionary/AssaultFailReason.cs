/*
 * The one reason an assault can fail, PowerPlaceDefanceOnly, valued 0.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum AssaultFailReason
    {
        PowerPlaceDefanceOnly = 0
    }
}
