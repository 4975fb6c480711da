/// <summary>
/// Adds the top control and the back and scroll spacing for blacklist panels.
/// </summary>
public interface IBlackListPanelHelper
{
    void AddTopControl(DynamicControl control);
    void BackTopSpacing(DynamicControl control);
    void BackBottomSpacing(DynamicControl control);
    void ScrollTopSpacing(DynamicControl control);
}
