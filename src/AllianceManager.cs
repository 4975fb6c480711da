/*
 * Keeps the player's clan state in step with the server. The constructor subscribes to the
 * AlliancePlugin's events; each handler writes the change into User (the clan, its members, the
 * player's role, help requests, market items, points and dignity) and then raises this manager's
 * matching event, so listeners read data that is already updated. The commands only forward
 * requests to the plugin, and their results come back through those same handlers. Several
 * handlers store a value without raising any event.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Data;

public class AllianceManager : BaseManager
{
	public event ParameterHandler<UpdateTypes> AllianceChanged;
	public event ParameterHandler<AllianceMemberEventData> AllianceMemberChanged;
	public event ParameterHandler<UserData> AllianceMemberRemoved;
	public event EmptyHandler AllianceHelpRequestsChanged;
	public event EmptyHandler HelpPointsChanged;
	public event ParameterHandler<List<int>> AllianceItemsChanged;
	public event ParameterHandler<AllianceMarketHistoryEventData> AllianceMarketHistoryAdd;
	public event EmptyHandler RequestsChanged;
	public event ParameterHandler<string> GerbSelected;

	public AllianceManager()
	{
		// Subscriptions are made once, here, and nothing in this class removes them.
		Server.AlliancePlugin alliance = CoreBase.Server.Alliance;
		alliance.AllianceAdded += AllianceAddedHandler;
		alliance.AllianceUpdate += AllianceUpdateHandler;
		alliance.AllianceRemoved += AllianceRemovedHandler;
		alliance.AllianceMemberList += MemberListHandler;
		alliance.AllianceMemberUpdate += MemberUpdateHandler;
		// A member who joins is merged exactly as an update is.
		alliance.AllianceAddMember += MemberUpdateHandler;
		alliance.AllianceMemberRemoved += MemberRemovedHandler;
		alliance.CurrentUserHelpAdd += UserHelpAddHandler;
		alliance.CurrentUserHelpUpdate += UserHelpUpdateHandler;
		alliance.CurrentUserHelpDel += UserHelpDelHandler;
		alliance.AllianceHelpAdd += AllianceHelpAddHandler;
		alliance.AllianceHelpUpd += AllianceHelpUpdHandler;
		alliance.AllianceHelpDel += AllianceHelpDelHandler;
		alliance.AllianceHelpPointsUpd += HelpPointsHandler;
		alliance.AllianceItemsUpdateChanged += ItemsUpdateHandler;
		alliance.AllianceMarketHistoryCount += MarketHistoryCountHandler;
		alliance.AllianceMarketHistoryAdd += MarketHistoryAddHandler;
		alliance.ValourPointsChanged += ValourPointsHandler;
		alliance.DignityAdd += DignityAddHandler;
		alliance.DignityRemove += DignityRemoveHandler;
		// The request events' payloads are dropped; listeners learn only that requests changed.
		alliance.Requests += (type, data) => RaiseRequestsChanged();
		alliance.RequestsRemove += data => RaiseRequestsChanged();
		alliance.RequestsByRemove += data => RaiseRequestsChanged();
	}

	#region Commands

	public void GetAllianceInfo(int allianceId)
	{
		CoreBase.Server.Alliance.GetAllianceInfo(allianceId);
	}

	/// <summary>
	/// If showDialog is false, the player leaves at once; otherwise Yes first closes the alert and
	/// then sends the leave.
	/// </summary>
	public void LeaveAlliance(bool showDialog)
	{
		if (!showDialog)
		{
			LeaveAllianceWithoutDialog();
			return;
		}

		PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Alliance_PlayerIn_Dialog.QuitClan,
			() =>
			{
				PanelManager.Back();
				LeaveAllianceWithoutDialog();
			}, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
	}

	public void LeaveAllianceWithoutDialog()
	{
		// User is not changed here; the clan is cleared in AllianceRemovedHandler when the plugin
		// raises AllianceRemoved.
		CoreBase.Server.Alliance.LeaveAlliance();
	}

	public void SelectGerb(string gerb)
	{
		if (GerbSelected != null)
			GerbSelected(gerb);
	}

	#endregion

	#region Alliance

	private void AllianceAddedHandler(AllianceData data)
	{
		User.Alliance = data;
		if (AllianceChanged != null)
			AllianceChanged(UpdateTypes.Add);
	}

	private void AllianceUpdateHandler(AllianceData data)
	{
		// A missing clan or a different id replaces User.Alliance; the same id is merged through
		// Update, so holders of the existing object see the change.
		if (User.Alliance == null || User.Alliance.Id != data.Id)
			User.Alliance = data;
		else
			User.Alliance.Update(data);

		if (AllianceChanged != null)
			AllianceChanged(UpdateTypes.Update);
	}

	private void AllianceRemovedHandler()
	{
		// Every clan-bound field is cleared before the events fire, so AllianceChanged(Remove)
		// listeners already see no clan; the help lists are emptied in place, not replaced.
		User.Alliance = null;
		User.AllianceMembers = null;
		User.AllianceRole = AllianceMemberRoleType.None;
		User.AllianceHelpRequests.Clear();
		User.UserHelpRequests.Clear();
		if (AllianceChanged != null)
			AllianceChanged(UpdateTypes.Remove);
		if (AllianceHelpRequestsChanged != null)
			AllianceHelpRequestsChanged();
	}

	#endregion

	#region Members

	private void MemberListHandler(AllianceMemberEventData data)
	{
		User.AllianceMembers = data;
		UpdateOwnRole(data.List);
		if (AllianceMemberChanged != null)
			AllianceMemberChanged(data);
	}

	private void MemberUpdateHandler(AllianceMemberEventData data)
	{
		// With no stored list yet, an update is taken as the full list.
		if (User.AllianceMembers == null)
		{
			MemberListHandler(data);
			return;
		}

		List<AllianceMemberData> members = User.AllianceMembers.List;
		foreach (AllianceMemberData member in data.List)
		{
			// Merged by user id: stored [A, B] with update [B', C] gives [A, B', C]; a matching
			// member is replaced whole, unlike help requests.
			int index = members.FindIndex(m => m.User.Id == member.User.Id);
			if (index >= 0)
				members[index] = member;
			else
				members.Add(member);
		}
		// Only members in this update are checked, so the player's role changes only if the player
		// is among them.
		UpdateOwnRole(data.List);

		if (AllianceMemberChanged != null)
			AllianceMemberChanged(data);
	}

	private void MemberRemovedHandler(UserData user)
	{
		// The removal event is raised even when no member list is stored.
		if (User.AllianceMembers != null)
			User.AllianceMembers.List.RemoveAll(m => m.User.Id == user.Id);

		if (AllianceMemberRemoved != null)
			AllianceMemberRemoved(user);
	}

	/// <summary>
	/// The player's role is copied from their entry if present; a change also raises
	/// AllianceChanged(Update), before the caller raises its own event.
	/// </summary>
	private void UpdateOwnRole(List<AllianceMemberData> members)
	{
		AllianceMemberRoleType role = User.AllianceRole;
		foreach (AllianceMemberData member in members)
		{
			if (member.User.Id == User.Id)
				User.AllianceRole = member.Role;
		}
		if (User.AllianceRole != role && AllianceChanged != null)
			AllianceChanged(UpdateTypes.Update);
	}

	private void RaiseRequestsChanged()
	{
		if (RequestsChanged != null)
			RequestsChanged();
	}

	#endregion

	#region Help

	private void UserHelpAddHandler(AllianceHelpRequestEventData data)
	{
		AddOrUpdate(User.UserHelpRequests, data.List);
		RaiseHelpRequestsChanged();
	}

	private void UserHelpUpdateHandler(AllianceHelpRequestData data)
	{
		AddOrUpdate(User.UserHelpRequests, new List<AllianceHelpRequestData> { data });
		RaiseHelpRequestsChanged();
	}

	private void UserHelpDelHandler(AllianceHelpRequestData data)
	{
		// Every request with the matching RequestId is removed.
		User.UserHelpRequests.RemoveAll(r => r.RequestId == data.RequestId);
		RaiseHelpRequestsChanged();
	}

	private void AllianceHelpAddHandler(AllianceHelpRequestEventData data)
	{
		AddOrUpdate(User.AllianceHelpRequests, data.List);
		RaiseHelpRequestsChanged();
	}

	private void AllianceHelpUpdHandler(AllianceHelpRequestEventData data)
	{
		AddOrUpdate(User.AllianceHelpRequests, data.List);
		RaiseHelpRequestsChanged();
	}

	private void AllianceHelpDelHandler(AllianceHelpRequestEventData data)
	{
		foreach (AllianceHelpRequestData removed in data.List)
			User.AllianceHelpRequests.RemoveAll(r => r.RequestId == removed.RequestId);
		RaiseHelpRequestsChanged();
	}

	/// <summary>
	/// Merges by RequestId: a known request is updated in place through Update and an unknown one
	/// is appended, so existing list and request objects are kept.
	/// </summary>
	private static void AddOrUpdate(List<AllianceHelpRequestData> list, List<AllianceHelpRequestData> changes)
	{
		foreach (AllianceHelpRequestData request in changes)
		{
			int index = list.FindIndex(r => r.RequestId == request.RequestId);
			if (index >= 0)
				list[index].Update(request);
			else
				list.Add(request);
		}
	}

	private void RaiseHelpRequestsChanged()
	{
		if (AllianceHelpRequestsChanged != null)
			AllianceHelpRequestsChanged();
	}

	private void HelpPointsHandler(AllianceHelpPointsData data)
	{
		User.HelpPointsData = data;
		if (HelpPointsChanged != null)
			HelpPointsChanged();
	}

	#endregion

	#region Market, points, dignity

	private void ItemsUpdateHandler(ItemEventData data)
	{
		var ids = new List<int>();
		foreach (ItemData item in data.List)
		{
			// Items are keyed by id and each one is overwritten or added; listeners get only this
			// push's ids, e.g. items 5 and 7 give [5, 7].
			User.AllianceMarketItems[item.Id] = item;
			ids.Add(item.Id);
		}
		if (AllianceItemsChanged != null)
			AllianceItemsChanged(ids);
	}

	private void MarketHistoryCountHandler(int count)
	{
		// Stored with no event, so views see the count only when they next read it.
		User.AllianceMarketHistoryCount = count;
	}

	private void MarketHistoryAddHandler(AllianceMarketHistoryEventData data)
	{
		if (AllianceMarketHistoryAdd != null)
			AllianceMarketHistoryAdd(data);
	}

	private void ValourPointsHandler(int points)
	{
		// As with the history count, no event announces the new value.
		User.ValourPoints = points;
	}

	private void DignityAddHandler(DignityInfoData data)
	{
		// A dignity with no user, or given to the current player, becomes the player's; dignities
		// for other players are ignored.
		if (data.User == null || data.User.Id == User.Id)
			User.AssignedDignity = data;
	}

	private void DignityRemoveHandler(DignityInfoData data)
	{
		// Clears only the dignity the player holds, matched by DignityId.
		if (User.AssignedDignity != null && User.AssignedDignity.DignityId == data.DignityId)
			User.AssignedDignity = null;
	}

	#endregion
}
