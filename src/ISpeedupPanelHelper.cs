/// <summary>
/// Вспомогатильный класс для SpeedupPanel
/// </summary>
public interface ISpeedupPanelHelper
{
    void BeforeBackgroundSpacing(DynamicControl control);
    void BackgroundTopSpacing(DynamicControl control);
    void ListItemSpacing(DynamicControl control);
    void AfterScrollSpacing(DynamicControl control);
}
