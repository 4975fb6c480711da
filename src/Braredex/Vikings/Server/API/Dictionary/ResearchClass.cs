namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ResearchClass
    {
        ResearchEco = 0,
        Economy = ResearchEco,
        ResearchMil = 1,
        Forces = ResearchMil,
        ResearchSci = 2,
        Spy = ResearchSci,
        ResearchTrain = 3,
        Learning = ResearchTrain,
        ResearchMonster = 4,
        Hero = ResearchMonster,
        Nothing = 5
    }
}
