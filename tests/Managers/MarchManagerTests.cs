/*
 * Checks that MarchManager keeps a city's march queue keyed by 'mkk' and keeps reinforcement and
 * defence marches in separate collections. Enemy marches seen on the map are held on the manager
 * itself until cleared.
 */
using System.Collections.Generic;
using Xunit;

public class MarchManagerTests
{
	private readonly MarchManager _manager = ManagerHub.Get<MarchManager>();
	private readonly User _user = ManagerHub.NewUser();

	[Fact]
	public void QueueMessagesKeepTheCitysMarches()
	{
		var changes = new List<string>();
		// Each announcement becomes "type cityId keys", so one message with two marches yields a
		// single entry listing both.
		Parameter3Handler<UpdateTypes, int, List<string>> handler = (type, cityId, keys) => changes.Add(type + " " + cityId + " " + string.Join(",", keys));
		_manager.QueueChanged += handler;

		ManagerHub.Deliver("{'e':'mrq.add','cid':1,'mrq':[{'mkk':'m1','t':60,'s':120},{'mkk':'m2','t':30,'s':30}]}");
		Assert.Equal(new[] { "m1", "m2" }, _user.GetCity(1).March.Keys);
		Assert.True(MarchManager.IsAssaultCreatorMarchExist(1) == false);

		ManagerHub.Deliver("{'e':'mrq.upd','cid':1,'mrq':[{'mkk':'m1','t':10,'s':120}]}");
		// The update's 't' of 10 replaces the remaining time; the range allows a little elapsed
		// time.
		Assert.InRange(_user.GetCity(1).March["m1"].RemainingTime, 8, 10);

		ManagerHub.Deliver("{'e':'mrq.del','cid':1,'mrq':[{'mkk':'m2'}]}");
		_manager.QueueChanged -= handler;

		Assert.Equal(new[] { "m1" }, _user.GetCity(1).March.Keys);
		Assert.Equal(new[] { "Add 1 m1,m2", "Update 1 m1", "Remove 1 m2" }, changes);
	}

	[Fact]
	public void ReinforcementsAndDefendersAreKeptApart()
	{
		ManagerHub.Deliver("{'e':'rnf.add','cid':1,'rnf':[{'rkk':'r1'}]}");
		ManagerHub.Deliver("{'e':'def.add','cid':1,'def':[{'dkk':'d1'},{'dkk':'d2'}]}");
		ManagerHub.Deliver("{'e':'def.del','cid':1,'def':[{'dkk':'d1'}]}");

		Assert.Single(_user.GetCity(1).ReinforceMarch);
		Assert.Single(_user.GetCity(1).DefenceMarch);
	}

	[Fact]
	public void EnemyMarchesSeenOnTheMapAreKeptUntilCleared()
	{
		ManagerHub.Deliver("{'e':'min.add','min':[{'mid':'e1'},{'mid':'e2'}]}");
		ManagerHub.Deliver("{'e':'min.del','mid':'e1'}");
		// Enemy marches are keyed by 'mid' and removed by a single 'mid' rather than a list.
		Assert.Equal(new[] { "e2" }, _manager.EnemyMarches.Keys);

		_manager.ClearEnemyMarches();
		Assert.Empty(_manager.EnemyMarches);
	}
}
