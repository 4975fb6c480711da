/*
 * Kinds of help: the Construct names share 0 and the Research names share 1.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum HelpType
    {
        Research = 1,
        Researchs = Research,
        ResearchHelp = Research,
        Construct = 0,
        Building = Construct,
        Constructions = Construct
    }
}
