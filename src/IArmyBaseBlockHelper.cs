/// <summary>
/// Computes the preferred size of an army base block.
/// </summary>
public interface IArmyBaseBlockHelper
{
    Point GetPreferableSize(ArmyBaseBlock block);
}
