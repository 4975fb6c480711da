/// <summary>
/// Plays the window-close sound, then calls PanelManager.Back.
/// </summary>
public class WorldMonsterLocationCloseButtonBlock : WorldLocationDescriptionBlock
{
	public WorldMonsterLocationCloseButtonBlock() : base("World/Monsters/WorldMonsterLocationCloseButtonBlock")
	{
	}

	public void Close()
	{
		SoundManager.Instance.PlaySoundByName("window_close", "");
		PanelManager.Back();
	}
}
