/// <summary>
/// No-jewels warning; ItemsClick opens the dialog about getting stones, passing no data.
/// </summary>
public class JewelrySafeWarning : DynamicControl
{
    public JewelrySafeWarning()
        : base("BuildingsPanel/Jewelry/Safe/NoJewelsSafeWarning")
    {
    }

    public void ItemsClick()
    {
        PanelManager.Instance.OpenPanel(typeof(JewelryGetStonesInfoDialog),null);
    }
}
