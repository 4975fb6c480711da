/// <summary>
/// Adds top and bottom borders to a boost panel layout.
/// </summary>
public interface IBoostPanelContentHelper
{
    void AddTopBorder(DynamicControl layout);
    void AddBottomBorder(DynamicControl layout);
}
