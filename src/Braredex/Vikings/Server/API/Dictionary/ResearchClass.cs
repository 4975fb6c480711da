/*
 * Research branches 1 to 5, each with a second name (Economy, Forces, Spy, Learning, Hero);
 * Nothing is 0 and the default.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ResearchClass
    {
        Nothing = 0,
        ResearchEco = 1,
        Economy = ResearchEco,
        ResearchMil = 2,
        Forces = ResearchMil,
        ResearchSci = 3,
        Spy = ResearchSci,
        ResearchTrain = 4,
        Learning = ResearchTrain,
        ResearchMonster = 5,
        Hero = ResearchMonster
    }
}
