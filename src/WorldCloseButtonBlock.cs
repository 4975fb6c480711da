/// <summary>
/// Close button block whose click steps PanelManager back one panel.
/// </summary>
public class WorldCloseButtonBlock : DynamicControl
{
	public WorldCloseButtonBlock() : base("World/KingdomsBattle/WorldCloseButtonBlock")
	{
	}

	public void ButtonClick()
	{
		PanelManager.Back();
	}
}
