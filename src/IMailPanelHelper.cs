/// <summary>
/// Adds a tab control to a mail panel layout, returning a TabControl.
/// </summary>
public interface IMailPanelHelper
{
    TabControl AddTabControl(DynamicControl layout);
}
