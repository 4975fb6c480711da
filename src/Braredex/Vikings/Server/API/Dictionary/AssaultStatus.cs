/*
 * Stages of an assault, from Arrived at 0 to Repairing at 5.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum AssaultStatus
    {
        Arrived = 0,
        Launched = 1,
        Executed = 2,
        AttackStarted = 3,
        Closed = 4,
        Repairing = 5
    }
}
