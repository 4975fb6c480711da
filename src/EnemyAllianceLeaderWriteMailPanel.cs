/*
 * Hosts the write-to-leader control on a background and sets the panel caption to the name of the
 * "leader" user in its data.
 */
using Data;

public class EnemyAllianceLeaderWriteMailPanel : CaptionPanel
{
	private BackgroundControl _background;

	protected override void CreateControls()
	{
		base.CreateControls();
		DontCleanPanel = true;
		_background = AddChild<BackgroundControl>();
		UserData userData = Data.Get<UserData>("leader");
		Caption = DataHelper.GetUserName(userData);
		_background.AddChild(IoCSetup.Resolve<EnemyAllianceLeaderWriteMailControl>());
	}
}
