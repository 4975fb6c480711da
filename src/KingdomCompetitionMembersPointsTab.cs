/*
 * Builds a scrolling list of alliance members and their competition points, fetched through a
 * chain of one-shot server events. CreateControls either uses the competition already open on the
 * user or asks the server for it by the "timerId" in Data; the Opened event then runs Initialize.
 * Initialize requests the alliance members' results, and that handler requests the user's alliance
 * requests before the list is finally built. Each handler unsubscribes itself before acting, and
 * Clean removes all three handlers in case the control is torn down mid-chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

public class KingdomCompetitionMembersPointsTab : DynamicControl
{
	/// <summary>
	/// Set by CompetitionAllianceMembersHandler; UserRequestsInfoHandler builds nothing while it is
	/// still null.
	/// </summary>
	private CompetitionData _competitionData;
	private Scroll _scroll;

	public KingdomCompetitionMembersPointsTab() : base("EmptyControlWithBackground")
	{
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.CompetitionsManager.Opened -= EventOpenHandler;
		CoreBase.Server.Competitions.CompetitionAllianceMembers -= CompetitionAllianceMembersHandler;
		CoreBase.Server.Alliance.RequestsInfo -= UserRequestsInfoHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;

		AddChild(new VBorderSpacingControl(16));

		// With no opened competition, the timer id stored in Data decides which competition to
		// load; an unknown id sends the user back to the events list without calling Update.
		if (CoreBase.Game.User.CompetitionOpened == null)
		{
			var timerId = Data.Get<int>("timerId");

			if (CoreBase.Game.User.Competitions.ContainsKey(timerId) == false)
			{
				PanelManager.OpenEventsListPanel();
				return;
			}

			CoreBase.Game.CompetitionsManager.Opened += EventOpenHandler;
			CoreBase.Server.Competitions.GetOpenInfo(timerId);
		}
		else
		{
			Initialize();
		}

		Update();
	}

	private void Initialize()
	{
		// Returns quietly if the opened competition is missing or the user has no entry for its
		// timer id, so no member request is sent in those cases.
		var competition = CoreBase.Game.User.CompetitionOpened;

		if (competition == null)
		{
			return;
		}

		CompetitionData myCompetition;
		if (CoreBase.Game.User.Competitions.TryGetValue(competition.TimerId, out myCompetition) == false)
		{
			return;
		}

		CoreBase.Server.Competitions.CompetitionAllianceMembers += CompetitionAllianceMembersHandler;
		CoreBase.Server.Competitions.GetAllianceMembers(competition.TimerId);
	}

	private void EventOpenHandler(CompetitionData competitionData)
	{
		CoreBase.Game.CompetitionsManager.Opened -= EventOpenHandler;

		Initialize();
		Update();
	}

	private void CompetitionAllianceMembersHandler(CompetitionData competition)
	{
		// Unsubscribing first keeps a later broadcast of the same event from rebuilding the list.
		CoreBase.Server.Competitions.CompetitionAllianceMembers -= CompetitionAllianceMembersHandler;
		_competitionData = competition;

		CoreBase.Server.Alliance.RequestsInfo += UserRequestsInfoHandler;
		CoreBase.Server.Alliance.GetUserRequests();
	}

	private void UserRequestsInfoHandler(AllianceRequestEventData alliance)
	{
		CoreBase.Server.Alliance.RequestsInfo -= UserRequestsInfoHandler;

		if (_competitionData == null)
		{
			return;
		}

		// DisableInvisibleItems makes the scroll report visibility changes, which
		// ItemVisibleChangedHandler turns into activating or deactivating member GameObjects.
		_scroll = AddChild<Scroll>();
		_scroll.Sticked = false;
		_scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
		_scroll.DisableInvisibleItems = true;

		var listCompetition = _competitionData.Members;
		// Sorts the competition's own Members list in place by points, highest first; for points
		// 10, 40, 25 the order becomes 40, 25, 10.
		listCompetition.Sort((x, y) => y.Points.CompareTo(x.Points));

		foreach (var member in listCompetition)
		{
			_scroll.AddChild(new CompetitionAllianceMemberControl(member));
		}

		var listAlliance = CoreBase.Game.User.AllianceMembers.List;

		// Members without a competition entry are listed only when the two counts differ; they go
		// under a title, sorted by name, after the ranked members.
		if (listCompetition.Count != listAlliance.Count)
		{
			_scroll.AddChild<KingdomCompetitionMembersListTitle>();
			_scroll.AddChild(new VBorderSpacingControl(8));

			// Sorts the user's shared AllianceMembers list in place, by name with string.Compare.
			listAlliance.Sort((mmb1, mmb2) => string.Compare(mmb1.User.Name, mmb2.User.Name));

			// Linear search by user id: a member whose id matches any competition entry is
			// skipped, so each person appears once.
			for (var i = 0; i < listAlliance.Count; i++)
			{
				var hasItem = false;

				for (var j = 0; j < listCompetition.Count; j++)
				{
					if (listCompetition[j].User.Id != listAlliance[i].User.Id)
					{
						continue;
					}

					hasItem = true;
					break;
				}

				if (hasItem)
				{
					continue;
				}

				_scroll.AddChild(new CompetitionAllianceMemberControl(listAlliance[i]));
			}
		}

		AddChild(new VBorderSpacingControl(16));
		Update();
	}

	private void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
	{
		var competitionAllianceMember = control as CompetitionAllianceMemberControl;
		if (competitionAllianceMember == null)
		{
			return;
		}

		competitionAllianceMember.Instance.SetActive(isVisible);
	}
}
