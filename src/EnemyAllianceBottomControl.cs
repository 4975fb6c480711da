/*
 * Drives the join-request and write-to-leader buttons shown for another alliance. CreateControls
 * sets the button texts, hooks two server events and decides CanSendRequest. When the user has no
 * alliance, it turns the button off and asks the server for the user's requests;
 * UserRequestsInfoHandler later turns it back on if nothing blocks it. A RequestsChanged event
 * triggers a fresh fetch, so the button state follows request changes until Clean unhooks both
 * events.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API;

public class EnemyAllianceBottomControl : DynamicControl
{
	private readonly AllianceData _allianceData;

	/// <summary>
	/// Each bound value is held in a Property&lt;T&gt; exposed through a ...Property getter, with a
	/// plain get/set wrapper beside it.
	/// </summary>
	private readonly Property<string> _privateEnterAllianceBtnTextProperty = new Property<string>();

	private readonly Property<string> _privateWriteLeaderBtnTextProperty = new Property<string>();

	private readonly Property<bool> _privateCanWriteProperty = new Property<bool>();

	private readonly Property<bool> _privateCanSendRequestProperty = new Property<bool>();

	public Property<string> EnterAllianceBtnTextProperty
	{
		get
		{
			return _privateEnterAllianceBtnTextProperty;
		}
	}

	public string EnterAllianceBtnText
	{
		get
		{
			return EnterAllianceBtnTextProperty.GetValue();
		}
		set
		{
			EnterAllianceBtnTextProperty.SetValue(value);
		}
	}

	public Property<string> WriteLeaderBtnTextProperty
	{
		get
		{
			return _privateWriteLeaderBtnTextProperty;
		}
	}

	public string WriteLeaderBtnText
	{
		get
		{
			return WriteLeaderBtnTextProperty.GetValue();
		}
		set
		{
			WriteLeaderBtnTextProperty.SetValue(value);
		}
	}

	public Property<bool> CanWriteProperty
	{
		get
		{
			return _privateCanWriteProperty;
		}
	}

	public bool CanWrite
	{
		get
		{
			return CanWriteProperty.GetValue();
		}
		set
		{
			CanWriteProperty.SetValue(value);
		}
	}

	public Property<bool> CanSendRequestProperty
	{
		get
		{
			return _privateCanSendRequestProperty;
		}
	}

	public bool CanSendRequest
	{
		get
		{
			return CanSendRequestProperty.GetValue();
		}
		set
		{
			CanSendRequestProperty.SetValue(value);
		}
	}

	public EnemyAllianceBottomControl(AllianceData allianceData)
		: base("AlliancePanel/EnemyAllianceBottomControl")
	{
		_allianceData = allianceData;
	}

	/// <summary>
	/// A user already in an alliance gets a warning instead of a request. A different alliance is
	/// named in the warning as "[TAG] Name", and the same alliance gets an already-in notice.
	/// Otherwise a full alliance, where MembersCount equals MaxMembers, is refused. In the
	/// remaining case the button is turned off before the request is sent.
	/// </summary>
	public void EnterAllianceBtnClick()
	{
		if (CoreBase.Game.User.Alliance != null)
		{
			if (CoreBase.Game.User.Alliance.Id != _allianceData.Id)
			{
				PanelManager.OpenAlertDialog(Language.Message.Warnings, string.Format(Language.Message.YouCantBeInSeveralClansAtTheSameTimeToJoinThisClanYouHaveToLeave, "[" + CoreBase.Game.User.Alliance.Tag + "] " + CoreBase.Game.User.Alliance.Name), PanelManager.Back, Language.Common.Close);
			}
			else
			{
				PanelManager.OpenAlertDialog(Language.Message.Warnings, Language.Message.YouAreAlreadyInThisClan, PanelManager.Back, Language.Common.Close);
			}
		}
		else if (_allianceData.MembersCount == _allianceData.MaxMembers)
		{
			PanelManager.OpenAlertDialog(Language.Alliance_PlayerNotIn_Dialog.ClanIsFull, Language.Message.Warnings[38], PanelManager.Back, Language.Common.Close);
		}
		else
		{
			CanSendRequest = false;
			CoreBase.Server.Alliance.SendRequestToAlliance(_allianceData.Id, Language.Types_Of_System_Messages.Message[13]);
		}
	}

	public void WriteLeaderBtnClick()
	{
		if (CanWrite)
		{
			SoundManager.Instance.PlaySoundByName("click_base");
			PanelData data = new PanelData();
			data.Set("leader", _allianceData.Leader);
			PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyAllianceLeaderWriteMailPanel>(), data);
		}
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Server.Alliance.RequestsInfo -= UserRequestsInfoHandler;
		CoreBase.Game.AllianceManager.RequestsChanged -= RequestsChangedHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		EnterAllianceBtnText = ((_allianceData.AllianceStatus == AllianceStatusType.Open) ? Language.Common.JoinClan : Language.Common.SendRequest);
		WriteLeaderBtnText = Language.Common.WriteToLeader;
		// Writing is allowed when the user has no alliance or is not this alliance's leader.
		CanWrite = (CoreBase.Game.User.Alliance == null || _allianceData.Leader.Id != CoreBase.Game.User.Id);
		CoreBase.Server.Alliance.RequestsInfo += UserRequestsInfoHandler;
		CoreBase.Game.AllianceManager.RequestsChanged += RequestsChangedHandler;
		// The leader's kingdom is the phantom city's Z when the leader has one, else
		// Location.KingdomId. It must equal the user's current city KingdomId and, when that city
		// has a phantom, its Z as well. For example, leader 3, city kingdom 3 and city phantom Z 5
		// fails, and the button stays off.
		if (_allianceData.Leader.CityPhantom != null)
		{
			if ((CoreBase.Game.User.CurrentCity.CityPhantom != null && _allianceData.Leader.CityPhantom.Point.Z != CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z) || _allianceData.Leader.CityPhantom.Point.Z != CoreBase.Game.User.CurrentCity.KingdomId)
			{
				CanSendRequest = false;
				return;
			}
		}
		else if ((CoreBase.Game.User.CurrentCity.CityPhantom != null && _allianceData.Leader.Location.KingdomId != CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z) || _allianceData.Leader.Location.KingdomId != CoreBase.Game.User.CurrentCity.KingdomId)
		{
			CanSendRequest = false;
			return;
		}
		if (CoreBase.Game.User.Alliance == null)
		{
			// The button stays off until the server's list of the user's requests arrives in
			// UserRequestsInfoHandler.
			CanSendRequest = false;
			CoreBase.Server.Alliance.GetUserRequests();
		}
		else
		{
			CanSendRequest = !(_allianceData.Id == CoreBase.Game.User.Alliance.Id);
		}
	}

	private void UserRequestsInfoHandler(AllianceRequestEventData data)
	{
		if (data == null || data.List == null || _allianceData == null)
		{
			return;
		}
		// The value starts true unless the user is already in this alliance.
		bool canSendRequest = (CoreBase.Game.User.Alliance == null || _allianceData.Id != CoreBase.Game.User.Alliance.Id) ? true : false;
		for (int i = 0; i < data.List.Count; i++)
		{
			AllianceRequestData allianceRequestData = data.List[i];
			// A request blocks only if it is not for another alliance, its sender is not in
			// another alliance, and it was not declined. The first such request turns the button
			// off. A declined request for this alliance is skipped.
			if (allianceRequestData.Alliance != null && allianceRequestData.Alliance.Id != _allianceData.Id)
			{
				continue;
			}
			if (allianceRequestData.User.Alliance != null && allianceRequestData.User.Alliance.Id != _allianceData.Id)
			{
				continue;
			}
			if (allianceRequestData.Type == MessageType.Declined)
			{
				continue;
			}
			canSendRequest = false;
			break;
		}
		if (canSendRequest)
		{
			// This is the same kingdom rule as in CreateControls, checked only when no request
			// blocked.
			if (_allianceData.Leader.CityPhantom != null)
			{
				if ((CoreBase.Game.User.CurrentCity.CityPhantom != null && _allianceData.Leader.CityPhantom.Point.Z != CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z) || _allianceData.Leader.CityPhantom.Point.Z != CoreBase.Game.User.CurrentCity.KingdomId)
				{
					canSendRequest = false;
				}
			}
			else if ((CoreBase.Game.User.CurrentCity.CityPhantom != null && _allianceData.Leader.Location.KingdomId != CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z) || _allianceData.Leader.Location.KingdomId != CoreBase.Game.User.CurrentCity.KingdomId)
			{
				canSendRequest = false;
			}
		}
		else
		{
			canSendRequest = false;
		}
		CanSendRequest = canSendRequest;
		CanWrite = (CoreBase.Game.User.Alliance == null || _allianceData.Leader.Id != CoreBase.Game.User.Id);
	}

	/// <summary>
	/// The handler refetches instead of changing state itself; the answer comes back through
	/// UserRequestsInfoHandler.
	/// </summary>
	private void RequestsChangedHandler()
	{
		CoreBase.Server.Alliance.GetUserRequests();
	}
}
