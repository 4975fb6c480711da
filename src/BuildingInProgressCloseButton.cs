/// <summary>
/// Close button whose click calls PanelManager.Back to leave the panel.
/// </summary>
public class BuildingInProgressCloseButton : DynamicControl
{
    public BuildingInProgressCloseButton() : base("BuildingsStorePanel/CloseButton")
	{
	}
	
	public void OnCloseClick()
	{
	    PanelManager.Back();
	}
}
