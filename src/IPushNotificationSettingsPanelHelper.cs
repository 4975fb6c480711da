/// <summary>
/// Adds a background, returned as a control, and separators to push settings layouts.
/// </summary>
public interface IPushNotificationSettingsPanelHelper
{
    DynamicControl AddBackground(DynamicControl layout);
    void AddSeparator(DynamicControl layout);
}
