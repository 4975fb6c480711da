/*
 * Proposal kinds 0 to 11, declared out of order: Seasonal is 9, Sale is 11, 10 has no name, and
 * Simple is an alias of Common.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ProposalType
    {
        EventTrigger = 0,
        Trigger = 1,
        Special = 2,
        Package = 3,
        Save = 4,
        Alliance = 5,
        Incredible = 6,
        Common = 7,
        Single = 8,
        Sale = 11,
        Seasonal = 9,
        Simple = Common
    }
}
