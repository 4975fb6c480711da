/// <summary>
/// Adds upper spacing to a requirement item background control.
/// </summary>
public interface IRequirementItemContentHelper
{
    void AddUpSpacing(DynamicControl bg);
}
