/*
 * Builds the write-to-leader view in two stages. A background placeholder shows while the leader's
 * statistics are requested; on the first StatisticReceived, the placeholder is replaced by the
 * message list and the input field. That handler unhooks itself, stores the statistic under "user"
 * before adding the children, and starts listening for bookmark picks. The input's add-mark button
 * starts such a pick by opening the bookmarks panel.
 */
using Data;

public class EnemyAllianceLeaderWriteMailControl : DynamicControl
{
	private MailBackgroundControl _back;

	private MailInputFieldControl _input;

	public EnemyAllianceLeaderWriteMailControl()
		: base(null)
	{
	}

	public override void Clean()
	{
		CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
		if (_input != null)
		{
			_input.AddMarkClicked -= AddMarkClickedHandler;
		}
		CoreBase.Game.MailManager.BookmarkSelected -= BookmarkSelectedHandler;
		base.Clean();
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleWidth = (IsFlexibleHeight = true);
		AddTopBorder();
		_back = AddChild<MailBackgroundControl>();
		UserData userData = Data.Get<UserData>("leader");
		CoreBase.Game.EnemyManager.StatisticReceived += UserStatisticReceivedHandler;
		CoreBase.Game.EnemyManager.RequestStatistic(userData.Id);
	}

	protected virtual void AddTopBorder()
	{
	}

	private void UserStatisticReceivedHandler(UserStatistic userStatistic)
	{
		CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
		Data.Set("user", userStatistic);
		CoreBase.Game.MailManager.BookmarkSelected += BookmarkSelectedHandler;
		_back.Clean();
		AddChild(IoCSetup.Resolve<PrivateMailMessageList>());
		_input = IoCSetup.Resolve<MailInputFieldControl>();
		AddChild(_input);
		_input.AddMarkClicked += AddMarkClickedHandler;
		_input.Clicked += SendMailHandler;
	}

	private void SendMailHandler(string v)
	{
		// Empty text is ignored. Otherwise the text is sent to the stored user's id with an empty
		// second argument.
		if (!string.IsNullOrEmpty(v))
		{
			CoreBase.Server.Mail.SendMessage(GetData<UserStatistic>("user").User.Id, string.Empty, v);
		}
	}

	private void AddMarkClickedHandler()
	{
		PanelManager.OpenBookmarksPanel(true, false);
	}

	private void BookmarkSelectedHandler(Point bookmarkPosition)
	{
		// A bookmark picked before the input exists is dropped.
		if (_input != null)
		{
			_input.AddMark(bookmarkPosition);
		}
	}
}
