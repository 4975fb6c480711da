/// <summary>
/// Material quality tiers from Simple at 1 to Legendary at 6.
/// </summary>
public enum MaterialClassType
{
    Undefined = 0,
    Simple = 1,
    Usual = 2,
    Unusual = 3,
    Magic = 4,
    Epic = 5,
    Legendary = 6
}
