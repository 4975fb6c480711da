/*
 * Warning shown when no armor matches the filter. It keeps that filter so ForgeClick can open the
 * craft panel on tab index 2 with the same protection type and category selected.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class JewleryArmorsWarning : DynamicControl
{
    private readonly ProtectionType _protectionType;
    private readonly ArmorCategory _category;

    public JewleryArmorsWarning(ProtectionType protectionType, ArmorCategory category)
        : base("BuildingsPanel/Jewelry/Inlay/NoArmorWarning")
    {
        _protectionType = protectionType;
        _category = category;
    }

    public void ForgeClick()
    {
        PanelManager.OpenCraft();

        // Returns without acting when the opened panel is not a BuildingPanel.
        var panel = PanelManager.Instance.ActivePanel as BuildingPanel;

        if (panel == null)
        {
            return;

        }

        panel.SetTab(2);

        var tab = panel.GetTabByIndex(2) as CraftContent;

        tab.SelectTab(_protectionType, _category);
    }
}
