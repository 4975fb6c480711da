/*
 * Confirmation dialog for handing clan leadership to the member stored under userData in the panel
 * data. CreateControls fills in the member's name, power, coordinates and avatar, checks that the
 * member is still in the alliance and watches for their removal. If the member is removed,
 * _canMakeAsLead is cleared and a warning closes the dialog. Confirming sends ChangeLeader, closes
 * panels according to the leaveAlliance flag and shows an alert whose close action may also leave
 * the alliance. The info button requests the member's statistics and opens the enemy player panel
 * once they arrive.
 */
using EZData;

public class AllianceSetMemberAsLeaderDialogContent : ControlWithAvatar
{
	private Data.AllianceMemberData _memberInfo;
	/// <summary>
	/// Set in CreateControls once member data exists and cleared by ShowWarning; it gates the
	/// appoint button.
	/// </summary>
	private bool _canMakeAsLead;

	#region Properties

	private readonly Property<string> _privateShortMessageProperty = new Property<string>();
	public Property<string> ShortMessageProperty
	{
		get { return _privateShortMessageProperty; }
	}

	public string ShortMessage
	{
		get { return ShortMessageProperty.GetValue(); }
		set { ShortMessageProperty.SetValue(value); }
	}

	private readonly Property<string> _privateMemberNameProperty = new Property<string>();
	public Property<string> MemberNameProperty
	{
		get { return _privateMemberNameProperty; }
	}

	public string MemberName
	{
		get { return MemberNameProperty.GetValue(); }
		set { MemberNameProperty.SetValue(value); }
	}

	private readonly Property<string> _privateMemberPowerProperty = new Property<string>();
	public Property<string> MemberPowerProperty
	{
		get { return _privateMemberPowerProperty; }
	}

	public string MemberPower
	{
		get { return MemberPowerProperty.GetValue(); }
		set { MemberPowerProperty.SetValue(value); }
	}

	private readonly Property<string> _privateMemberCityProperty = new Property<string>();
	public Property<string> MemberCityProperty
	{
		get { return _privateMemberCityProperty; }
	}

	public string MemberCity
	{
		get { return MemberCityProperty.GetValue(); }
		set { MemberCityProperty.SetValue(value); }
	}

	private readonly Property<string> _privateMemberCityTextProperty = new Property<string>();
	public Property<string> MemberCityTextProperty
	{
		get { return _privateMemberCityTextProperty; }
	}

	public string MemberCityText
	{
		get { return MemberCityTextProperty.GetValue(); }
		set { MemberCityTextProperty.SetValue(value); }
	}

	private readonly Property<string> _privateMemberPowerTextProperty = new Property<string>();
	public Property<string> MemberPowerTextProperty
	{
		get { return _privateMemberPowerTextProperty; }
	}

	public string MemberPowerText
	{
		get { return MemberPowerTextProperty.GetValue(); }
		set { MemberPowerTextProperty.SetValue(value); }
	}

	private readonly Property<string> _privateSetAsLeaderButtonTextProperty = new Property<string>();
	public Property<string> SetAsLeaderButtonTextProperty
	{
		get { return _privateSetAsLeaderButtonTextProperty; }
	}

	public string SetAsLeaderButtonText
	{
		get { return SetAsLeaderButtonTextProperty.GetValue(); }
		set { SetAsLeaderButtonTextProperty.SetValue(value); }
	}

	private readonly Property<string> _privateCancelButtonTextProperty = new Property<string>();
	public Property<string> CancelButtonTextProperty
	{
		get { return _privateCancelButtonTextProperty; }
	}

	public string CancelButtonText
	{
		get { return CancelButtonTextProperty.GetValue(); }
		set { CancelButtonTextProperty.SetValue(value); }
	}

	#endregion Properties

	public AllianceSetMemberAsLeaderDialogContent() : base("AlliancePanel/AllianceSetMemberAsLeaderDialogContent")
	{
	}

	public void SetAsLeaderButtonClick()
	{
		if (!_canMakeAsLead)
		{
			return;
		}

		ChangeLeadership();
	}

	public void CancelButtonClick()
	{
		PanelManager.Back();
	}

	public void InfoButtonClick()
	{
		var member = Data.Get<Data.AllianceMemberData>("userData");
		if (member == null)
		{
			return;
		}

		// Removing first keeps repeated clicks from attaching the handler more than once.
		CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
		CoreBase.Game.EnemyManager.StatisticReceived += UserStatisticReceivedHandler;
		CoreBase.Game.EnemyManager.RequestStatistic(member.User.Id);
	}

	public void GoToCity()
	{
		var member = Data.Get<Data.AllianceMemberData>("userData");
		if (member == null)
		{
			return;
		}

		CoreBase.Game.KingdomManager.NavigateToLocation(member.User.Location.Point, true);
	}

	public override void Clean()
	{
		base.Clean();
		// Both handlers are removed here in case the dialog closes before either event arrives.
		CoreBase.Game.AllianceManager.AllianceMemberRemoved -= AllianceMemberRemovedHandler;
		CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;
		_memberInfo = Data.Get<Data.AllianceMemberData>("userData");
		// Without member data the texts stay empty, and _canMakeAsLead keeps its default false, so
		// the appoint button does nothing.
		if (_memberInfo == null)
		{
			return;
		}

		_canMakeAsLead = true;
		ShortMessage = Language.Message.YouSureYouWantToAppointPlayerAsNewClanLeader;
		MemberName = DataHelper.GetUserName(_memberInfo.User);
		MemberPower = Language.Message.Power + ": ";
		MemberPowerText = Helper.FormatNumberWithSeparator(_memberInfo.User.PowerTotal, 0);
		MemberCity = Language.Alliance_PlayerIn_ApplicationsForMembership_Screen.Coordinates;
		MemberCityText = Helper.CoordToUIString(_memberInfo.User.Location.Point, true);
		SetAsLeaderButtonText = Language.Common.AppointLeader;
		CancelButtonText = Language.Common.Cancel;
		InitAvatar(_memberInfo.User.Photo);

		// Linear search of the alliance list by user id; if the member is already gone, the dialog
		// steps back at once.
		var found = false;
		for (int i = 0; i < CoreBase.Game.User.AllianceMembers.List.Count; i++)
		{
			if (CoreBase.Game.User.AllianceMembers.List[i].User.Id != _memberInfo.User.Id)
			{
				continue;
			}

			found = true;
			break;
		}

		// Subscribed even when the member was not found, before stepping back; Clean detaches it.
		CoreBase.Game.AllianceManager.AllianceMemberRemoved += AllianceMemberRemovedHandler;
		if (!found)
		{
			PanelManager.Back();
		}
	}

	private void ChangeLeadership()
	{
		var member = Data.Get<Data.AllianceMemberData>("userData");
		if (member == null)
		{
			return;
		}

		// The name is taken before the server call so the alert can show it.
		var newLeaderName = DataHelper.GetUserName(member.User);
		CoreBase.Server.Alliance.ChangeLeader(member.User.Id);
		SoundManager.Instance.PlaySoundByName("make_alliance_leader");
		var leaveAlliance = Data.Get<bool>("leaveAlliance");
		// When leaving the alliance, two panels are closed instead of all of them.
		if (leaveAlliance)
		{
			PanelManager.Back();
			PanelManager.Back();
		}
		else
		{
			PanelManager.CloseAll();
		}

		// The format receives the new leader's name twice. Leaving the alliance happens only after
		// the player closes this alert, and only when leaveAlliance was set.
		PanelManager.OpenAlertDialog(Language.Message.Attention, string.Format(
				Language.MailMoreDetailed_Dialogs.PlayerBeenChosenNewLeaderOfYourClan,
				newLeaderName, newLeaderName),
			delegate
			{
				PanelManager.Back();
				if (!leaveAlliance)
				{
					return;
				}

				CoreBase.Server.Alliance.LeaveAlliance();
			}, Language.Common.Close);
	}

	private void ShowWarning()
	{
		_canMakeAsLead = false;
		// The message comes from the notification list, formatted with the member's name; closing
		// it steps back two panels.
		PanelManager.OpenAlertDialog(Language.Message.Attention,string.Format((string)Language.Message.Notifications[20],_memberInfo.User.Name),
			()=>{
				PanelManager.Back();
				PanelManager.Back();
			}, Language.Common.Close);
	}

	private void UserStatisticReceivedHandler(Data.UserStatistic v)
	{
		// One-shot: the handler removes itself before opening the panel, so later statistics do
		// not open more panels.
		CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;

		var onjs = new PanelData();
		onjs.Set("user", v);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), onjs);
	}

	private void AllianceMemberRemovedHandler(Data.UserData user)
	{
		// Unsubscribes on the first removal reported, whichever member it concerns; the warning is
		// shown only when that member is the one in this dialog.
		CoreBase.Game.AllianceManager.AllianceMemberRemoved -= AllianceMemberRemovedHandler;
		if (user.Id != _memberInfo.User.Id)
		{
			return;
		}

		ShowWarning();
	}
}
