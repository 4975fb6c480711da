/*
 * Whether an alliance is open (0, also named Opened) or closed (1).
 */
namespace Braredex.Vikings.Server.API
{
    public enum AllianceStatusType
    {
        Open = 0,
        Opened = Open,
        Closed = 1
    }
}
