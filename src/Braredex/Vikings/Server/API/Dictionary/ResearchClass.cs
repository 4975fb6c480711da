namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ResearchClass
    {
        ResearchEco = 0,
        ResearchMil = 1,
        ResearchSci = 2,
        ResearchTrain = 3,
        ResearchMonster = 4,
        Nothing = 5,
        Economy = 6,
        Forces = 7,
        Spy = 8,
        Learning = 9,
        Hero = 10
    }
}
