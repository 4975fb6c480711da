/// <summary>
/// Statistics item kinds with fixed values from Undefined 0 to EconomyTotalInfo 17, and statistics
/// category kinds Resources, Military, Bonuses and Other at 1 to 4.
/// </summary>
public enum StatisticsItemType
{
    Undefined = 0,
    Food = 1,
    Wood = 2,
    Metal = 3,
    Stone = 4,
    Silver = 5,
    Power = 6,
    ResourcesHelp = 7,
    GrabResources = 8,
    Attack = 9,
    Defence = 10,
    Spy = 11,
    Reinforce = 12,
    Hero = 13,
    Common = 14,
    Buildings = 15,
    Research = 16,
    EconomyTotalInfo = 17
}

public enum StatisticCategoryType
{
    Undefined = 0,
    Resources = 1,
    Military = 2,
    Bonuses = 3,
    Other = 4
}
