/*
 * Reason code for a failed spy march; values reach it only by cast.
 */
namespace Braredex.Vikings.Server.API
{
    public enum SpyFailReason
    {
    }
}
