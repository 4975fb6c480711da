/*
 * Reinforcement direction; its one value, also named INCOMING and Arrive, is ToTarget.
 */
namespace Braredex.Vikings.Server.API
{
    public enum ReinforceDirection
    {
        ToTarget = 0,
        INCOMING = ToTarget,
        Arrive = ToTarget
    }
}
