/*
 * Checks that EnemyManager hands a received statistic to its listener and that a BlacklistManager
 * user-info callback may start another request. It also checks that SocialManager follows the
 * linked flags of its services.
 */
using Xunit;

public class EnemyManagerTests
{
	private readonly EnemyManager _manager = ManagerHub.Get<EnemyManager>();

	[Fact]
	public void AStatisticReachesTheScreenWaitingForIt()
	{
		ManagerHub.NewUser();
		Data.UserStatistic received = null;
		ParameterHandler<Data.UserStatistic> handler = statistic => received = statistic;
		_manager.StatisticReceived += handler;
		ManagerHub.Deliver("{'e':'usr.stt','stt':[{'sid':1,'c':12}],'rtn':[],'vl':3,'usr':{'uid':9}}");
		_manager.StatisticReceived -= handler;

		Assert.Equal(9, received.User.Id);
		Assert.Equal(12, Assert.Single(received.Statistics).Value);
	}
}

public class BlacklistManagerTests
{
	private readonly BlacklistManager _manager = ManagerHub.Get<BlacklistManager>();

	[Fact]
	public void AUsersInfoCallbackMayAskForAnotherUsersInfo()
	{
		Data.UserData second = null;
		// The first reply's callback asks for user 32 while that reply is still being handled, and
		// the second reply must still reach the inner callback.
		_manager.GetUserInfo(31, first => _manager.GetUserInfo(32, user => second = user));
		ManagerHub.Deliver("{'e':'blk.nfo','usr':{'uid':31,'fn':'Ulf'}}");
		ManagerHub.Deliver("{'e':'blk.nfo','usr':{'uid':32,'fn':'Sven'}}");
		Assert.Equal("Sven", second.Name);
	}
}

public class SocialManagerTests
{
	[Fact]
	public void TheLinkedStateOfEachServiceIsKept()
	{
		// Called only so the hub builds the Core object; SocialManager itself is created directly,
		// outside the hub cache.
		ManagerHub.Get<EnemyManager>();
		var manager = new Social.SocialManager();
		int changed = 0;
		manager.StateChanged += () => changed++;

		ManagerHub.Deliver("{'e':'usr.bgu','fb':1,'gp':0}");
		Assert.True(manager.IsFacebookLinked);
		Assert.False(manager.PlayGames.IsLinked);

		ManagerHub.Deliver("{'e':'usr.bgu','fb':0,'gp':1}");
		Assert.False(manager.Facebook.IsLinked);
		Assert.True(manager.PlayGames.IsLinked);
		Assert.Equal(2, changed);
	}
}
