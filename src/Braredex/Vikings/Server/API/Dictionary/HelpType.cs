namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum HelpType
    {
        Construct = 0,
        Building = Construct,
        Constructions = Construct,
        Research = 1,
        Researchs = Research,
        ResearchHelp = Research
    }
}
