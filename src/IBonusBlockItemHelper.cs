/// <summary>
/// Supplies colors, plus sign and distance strings, and preferred sizing for bonus block items.
/// </summary>
public interface IBonusBlockItemHelper
{
    string DefaultColor { get; }
    string ImproveColor { get; }
    string ImproveColorWithoutProgress { get; }
    string PlusSign { get; }
    string Distance { get; }
    Point PreferableSize(BonusBlockItem control, Point preferableSize);
}
