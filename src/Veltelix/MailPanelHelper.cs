/*
 * Adds a new TabControl to the given layout and returns it as a TabControl.
 */
namespace Veltelix
{
    public class MailPanelHelper : IMailPanelHelper
    {
        public TabControl AddTabControl(DynamicControl layout)
        {
            var tab = layout.AddChild(new TabControl()) as TabControl;

            return tab;
        }
    }
}
