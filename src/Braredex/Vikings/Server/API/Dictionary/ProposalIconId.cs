/*
 * Proposal icon ids; only Undefined is named, at 0, which is also the default.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ProposalIconId
    {
        Undefined = 0
    }
}
