/// <summary>
/// User factions, with Undefined at 0 followed by Skynet and Resistance.
/// </summary>
public enum UserFraction
{
    Undefined,
    Skynet,
    Resistance
}
