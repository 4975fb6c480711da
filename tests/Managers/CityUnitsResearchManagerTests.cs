/*
 * Covers the per-city managers: buildings with their build and demolition queues, units with
 * training, recovery and resurrection, research levels and queue, and city resources, name and
 * position. Each test feeds server messages through ManagerHub.Deliver into a fresh User. It reads
 * cities back with GetCity, keyed by the message's 'cid'.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Xunit;

public class BuildingManagerTests
{
	private readonly BuildingManager _manager = ManagerHub.Get<BuildingManager>();
	private readonly User _user = ManagerHub.NewUser();

	[Fact]
	public void BuildingsQueueAndDemolitionsAreKeptByTheirKeys()
	{
		var queue = new List<string>();
		// Records each announcement as "type cityId keys" so the whole sequence can be compared as
		// strings.
		Parameter3Handler<UpdateTypes, int, List<string>> handler = (type, cityId, keys) => queue.Add(type + " " + cityId + " " + string.Join(",", keys));
		_manager.QueueChanged += handler;

		ManagerHub.Deliver("{'e':'bld.add','cid':1,'bld':[{'bid':3,'bkk':'b1','l':1},{'bid':4,'bkk':'b2','l':2}]}");
		// Uses the same 'bkk' as the first building, so level 2 replaces level 1 under that key.
		ManagerHub.Deliver("{'e':'bld.upd','cid':1,'bld':[{'bid':3,'bkk':'b1','l':2}]}");
		ManagerHub.Deliver("{'e':'blq.add','cid':1,'blq':[{'bid':3,'bkk':'b1','ckk':'c1','l':3,'t':60,'s':60}]}");
		ManagerHub.Deliver("{'e':'drq.add','cid':1,'drq':[{'bid':4,'bkk':'b2','dkk':'d1','t':30,'s':30}]}");
		Assert.Equal(2, _user.GetCity(1).Buildings["b1"].Level);
		Assert.Equal(new[] { "c1" }, _user.GetCity(1).BuildingsQueue.Keys);
		Assert.Equal(new[] { "d1" }, _user.GetCity(1).DestroyQueue.Keys);

		ManagerHub.Deliver("{'e':'blq.del','cid':1,'blq':[{'ckk':'c1'}]}");
		_manager.QueueChanged -= handler;

		Assert.Empty(_user.GetCity(1).BuildingsQueue);
		// Only the two build queue messages appear; the building and demolition messages do not
		// raise QueueChanged.
		Assert.Equal(new[] { "Add 1 c1", "Remove 1 c1" }, queue);
	}
}

public class UnitsManagerTests
{
	private readonly UnitsManager _manager = ManagerHub.Get<UnitsManager>();
	private readonly User _user = ManagerHub.NewUser();

	[Fact]
	public void UnitsTrainingAndWoundedAreKept()
	{
		ManagerHub.Deliver("{'e':'unt.upd','cid':1,'unt':[{'uid':2,'c':10}]}");
		ManagerHub.Deliver("{'e':'utq.add','cid':1,'utq':[{'uid':2,'c':5,'tkk':'t1','t':60,'s':60}]}");
		// Recovery units are read from the user rather than from the city, although the message
		// names city 1.
		ManagerHub.Deliver("{'e':'lzr.add','cid':1,'unt':[{'uid':2,'c':3}]}");
		ManagerHub.Deliver("{'e':'lrr.add','cid':1,'lrr':[{'lkk':'l1','t':60,'s':60,'unt':[{'uid':2,'c':3}]}]}");

		Assert.Equal(10, _user.GetCity(1).Units[(UnitId)2].Count);
		Assert.Equal(new[] { "t1" }, _user.GetCity(1).UnitsQueue.Keys);
		Assert.Equal(3, _user.RecoveryUnits[(UnitId)2]);
		Assert.Equal(3, _user.RecoveryQueue["l1"].Units[(UnitId)2]);
		// The test expects false while the recovery units and the recovery queue hold entries, and
		// true once both have been deleted.
		Assert.False(_manager.CheckRecoveryUnits());

		ManagerHub.Deliver("{'e':'lzr.del','cid':1,'unt':[{'uid':2}]}");
		ManagerHub.Deliver("{'e':'lrr.del','cid':1,'lrr':[{'lkk':'l1'}]}");
		ManagerHub.Deliver("{'e':'utq.del','cid':1,'utq':[{'tkk':'t1'}]}");
		Assert.True(_manager.CheckRecoveryUnits());
		Assert.Empty(_user.GetCity(1).UnitsQueue);
	}

	[Fact]
	public void ResurrectionMessagesCarryEitherTheFallenOrTheQueue()
	{
		var fallen = 0;
		var queued = 0;
		Parameter3Handler<UpdateTypes, int, List<UnitId>> unitsHandler = (type, cityId, ids) => fallen++;
		Parameter3Handler<UpdateTypes, int, List<string>> queueHandler = (type, cityId, keys) => queued++;
		_manager.ResurrectionChanged += unitsHandler;
		_manager.ResurrectionQueueChanged += queueHandler;

		ManagerHub.Deliver("{'e':'rcv.add','cid':1,'unt':[{'uid':2,'c':4}]}");
		// The same message name fills either the fallen units ('unt') or the queue ('lrr'). Each
		// form raises only its own event, once.
		ManagerHub.Deliver("{'e':'rcv.add','cid':1,'lrr':[{'lkk':'r1','t':60,'s':60}]}");
		_manager.ResurrectionChanged -= unitsHandler;
		_manager.ResurrectionQueueChanged -= queueHandler;

		Assert.Equal(4, _user.ResurrectionUnits[(UnitId)2]);
		Assert.Equal(new[] { "r1" }, _user.ResurrectionQueue.Keys);
		Assert.Equal(1, fallen);
		Assert.Equal(1, queued);
	}
}

public class ResearchManagerTests
{
	private readonly ResearchManager _manager = ManagerHub.Get<ResearchManager>();
	private readonly User _user = ManagerHub.NewUser();

	[Fact]
	public void LevelsAndTheRunningResearchAreKept()
	{
		ManagerHub.Deliver("{'e':'rsc.add','rsc':[{'rid':5,'l':1}]}");
		ManagerHub.Deliver("{'e':'rsc.upd','rsc':[{'rid':5,'l':2}]}");
		ManagerHub.Deliver("{'e':'rsq.add','rsq':[{'rid':6,'l':1,'ekk':'e1','t':60,'s':60}]}");

		Assert.Equal(2, _user.Research[(ResearchType)5]);
		Assert.Equal("e1", ResearchManager.FindResearchQueueByType((ResearchType)6).QueueKey);
		// Type 5 has only a level, with no queue entry, so the lookup returns null.
		Assert.Null(ResearchManager.FindResearchQueueByType((ResearchType)5));

		ManagerHub.Deliver("{'e':'rsq.del','rsq':[{'ekk':'e1'}]}");
		Assert.Empty(_user.ResearchQueue);
	}
}

public class CityManagerTests
{
	private readonly CityManager _manager = ManagerHub.Get<CityManager>();
	private readonly User _user = ManagerHub.NewUser();

	[Fact]
	public void ResourcesGrowByTheirGainUpToTheCapacity()
	{
		int changed = 0;
		EmptyHandler handler = () => changed++;
		_manager.ResourcesChanged += handler;

		ManagerHub.Deliver("{'e':'rss.upd','cid':1,'rss':[{'rid':1,'v':900,'g':0.5,'c':1000},{'rid':2,'v':100,'g':-2,'c':1000}]}");
		// Worked numbers: resource 1 grows to 900 + 0.5 × 120 = 960. Resource 2 would reach 100 −
		// 2 × 120 = −140 and is expected to stay at 0. The later call with 1000 gives 960 + 500 =
		// 1460, which is capped at the capacity of 1000.
		_manager.UpdateResourceTime(120);
		_manager.ResourcesChanged -= handler;

		Assert.Equal(960, _user.GetCity(1).Resources[(ResourceType)1].Value, 0);
		Assert.Equal(0, _user.GetCity(1).Resources[(ResourceType)2].Value, 0);
		_manager.UpdateResourceTime(1000);
		Assert.Equal(1000, _user.GetCity(1).Resources[(ResourceType)1].Value, 0);
		// The count covers the message and the first UpdateResourceTime call; the second call runs
		// after the handler is detached.
		Assert.Equal(2, changed);
	}

	[Fact]
	public void NameAndPositionChangesAreAnnouncedPerCity()
	{
		var cities = new List<int>();
		ParameterHandler<int> handler = cities.Add;
		_manager.CityChanged += handler;
		ManagerHub.Deliver("{'e':'cty.nam','cid':1,'n':'Kattegat'}");
		ManagerHub.Deliver("{'e':'cty.cod','cid':1,'x':10,'y':20,'kid':3}");
		_manager.CityChanged -= handler;

		Assert.Equal("Kattegat", _user.GetCity(1).Name);
		Assert.Equal(3, _user.GetCity(1).KingdomId);
		// The name message and the coordinate message each announce city 1 once.
		Assert.Equal(new[] { 1, 1 }, cities);
	}
}
