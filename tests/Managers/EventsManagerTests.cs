/*
 * Feeds competition, VIP status, news and daily bonus messages through ManagerHub.Deliver and
 * checks what each manager and the user keep.
 */
using System.Collections.Generic;
using Xunit;

public class CompetitionsManagerTests
{
	private readonly CompetitionsManager _manager = ManagerHub.Get<CompetitionsManager>();
	private readonly User _user = ManagerHub.NewUser();

	[Fact]
	public void EventsAreKeptAndTheKingdomsBattleIsFound()
	{
		var deleted = new List<int>();
		ParameterHandler<int> handler = deleted.Add;
		_manager.Deleted += handler;

		ManagerHub.Deliver("{'e':'evn.add','evn':[{'eid':1},{'eid':2,'kb':1}]}");
		Assert.Equal(new[] { 1, 2 }, _user.Competitions.Keys);
		// Only event 2 carries 'kb', so it becomes the kingdom battle competition.
		Assert.Equal(2, _manager.KingdomBattleCompetitionId);

		ManagerHub.Deliver("{'e':'evn.opn','evn':{'eid':1}}");
		Assert.Equal(1, _user.CompetitionOpened.TimerId);

		// Deleting event 1 also clears the opened competition, because that was event 1. It
		// announces the id once.
		ManagerHub.Deliver("{'e':'evn.del','eid':1}");
		_manager.Deleted -= handler;

		Assert.Null(_user.CompetitionOpened);
		Assert.Equal(new[] { 2 }, _user.Competitions.Keys);
		Assert.Equal(new[] { 1 }, deleted);
	}
}

public class VipStatusManagerTests
{
	private readonly VipStatusManager _manager = ManagerHub.Get<VipStatusManager>();
	private readonly User _user = ManagerHub.NewUser();

	[Fact]
	public void TheStatusAndItsPointsAreKeptUntilRemoved()
	{
		ManagerHub.Deliver("{'e':'vps.add','vps':{'id':3,'p':120,'sid':2,'t':3600,'s':3600}}");
		Assert.Equal(VipStatusType.Active, _user.VipStatus);
		Assert.Equal(120, _user.VipPoints);
		// The 't' of 3600 becomes the remaining time; the range allows for a little time passing
		// before the check.
		Assert.InRange(_manager.statusTime.RemainingTime, 3590, 3600);

		ManagerHub.Deliver("{'e':'vps.del'}");
		Assert.Equal(VipStatusType.InActive, _user.VipStatus);
		Assert.True(_manager.statusTime.RemainingTime <= 0);
	}
}

public class NewsManagerTests
{
	private readonly NewsManager _manager = ManagerHub.Get<NewsManager>();

	[Fact]
	public void OpeningNewsCountsThemReadOnce()
	{
		ManagerHub.NewUser();
		ManagerHub.Deliver("{'e':'nws.add','nop':3,'cnt':5}");
		ManagerHub.Deliver("{'e':'nws.lst','nws':[{'nid':1},{'nid':2}]}");
		ManagerHub.Deliver("{'e':'nws.opn','nid':1}");
		// Opening the same news id twice must lower the unread count only once, leaving 2.
		ManagerHub.Deliver("{'e':'nws.opn','nid':1}");
		Assert.Equal(2, CoreBase.Game.NewsStatusData.NotReadedCount);

		// Marks all news as read, so the count drops to 0.
		ManagerHub.Deliver("{'e':'nws.all'}");
		Assert.Equal(0, CoreBase.Game.NewsStatusData.NotReadedCount);
	}
}

public class DailyBonusManagerTests
{
	private readonly DailyBonusManager _manager = ManagerHub.Get<DailyBonusManager>();

	[Fact]
	public void TheChestIsKeptAndItsRewardHandedOn()
	{
		ManagerHub.NewUser();
		Data.DailyBonusPresentData reward = null;
		ParameterHandler<Data.DailyBonusPresentData> handler = data => reward = data;
		_manager.DailyBonusAdded += handler;

		ManagerHub.Deliver("{'e':'lct.add','lct':[{'lti':4,'cid':1,'t':300}]}");
		ManagerHub.Deliver("{'e':'lcp.rew','lcp':[{'cid':1,'prs':[]}]}");
		_manager.DailyBonusAdded -= handler;

		Assert.Equal(4, _manager.DailyBonus.DailyBonusKey);
		// The 't' of 300 becomes the remaining time, checked with a small margin for elapsed time.
		Assert.InRange(_manager.DailyBonus.RemainingTime, 290, 300);
		Assert.NotNull(reward);
	}
}
