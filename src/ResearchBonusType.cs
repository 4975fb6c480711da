/// <summary>
/// Research bonus kinds with fixed values, Xp 0, Power 1 and Value 2.
/// </summary>
public enum ResearchBonusType
{
    Xp = 0,
    Power = 1,
    Value = 2
}
