/// <summary>
/// Kinds of price, with Undefined at 0 followed by item, money, resource and materials.
/// </summary>
public enum PriceType
{
    Undefined,
    Item,
    Money,
    Resource,
    Material,
    MaterialSimple
}
