/// <summary>
/// Adds top and bottom borders and spacing to settings panel layouts.
/// </summary>
public interface ISettingsPanelHelper
{
    void AddTopBorder(DynamicControl layout);
    void AddSpacing(DynamicControl layout);
    void AddBottomBorder(DynamicControl layout);
}
