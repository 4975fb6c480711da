/*
 * Tests QuestManager's completed and closed quest states and TaskManager's tasks, which are
 * grouped by class and status and announced with their keys. Messages go through
 * ManagerHub.Deliver into a fresh User.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Data;
using Xunit;

public class QuestManagerTests
{
	private readonly QuestManager _manager = ManagerHub.Get<QuestManager>();
	private readonly User _user = ManagerHub.NewUser();

	[Fact]
	public void CompletedThenClosedQuestsChangeTheirStatus()
	{
		var changes = new List<QuestChangedType>();
		Parameter2Handler<QuestEventData, QuestChangedType> handler = (data, type) => changes.Add(type);
		_manager.Changed += handler;

		ManagerHub.Deliver("{'e':'qsc.add','qsc':[{'qid':5},{'qid':6}]}");
		Assert.Equal(QuestStatus.Completed, _user.Quests.GetQuestStatus(5));

		ManagerHub.Deliver("{'e':'qsd.add','qsd':[{'qid':5}]}");
		ManagerHub.Deliver("{'e':'qsc.del','qsc':[{'qid':5},{'qid':6}]}");
		_manager.Changed -= handler;

		// Quest 5 stays Closed after its completed mark is deleted, while quest 6 falls back to
		// Active.
		Assert.Equal(QuestStatus.Closed, _user.Quests.GetQuestStatus(5));
		Assert.Equal(QuestStatus.Active, _user.Quests.GetQuestStatus(6));
		// One announcement per message, not per quest: the add covering quests 5 and 6 yields a
		// single CompletedAdded.
		Assert.Equal(new[] { QuestChangedType.CompletedAdded, QuestChangedType.ClosedAdded, QuestChangedType.CompletedDeleted }, changes);
	}
}

public class TaskManagerTests
{
	private readonly TaskManager _manager = ManagerHub.Get<TaskManager>();
	private readonly User _user = ManagerHub.NewUser();

	/// <summary>
	/// Builds one task object with its 'tid', the status's numeric value as 'sid', and fixed 't'
	/// and 's' of 100.
	/// </summary>
	private static string Task(string id, TaskStatus status)
	{
		return "{'tid':'" + id + "','sid':" + (int)status + ",'t':100,'s':100}";
	}

	[Fact]
	public void TasksAreCountedByClassAndStatus()
	{
		var changes = new List<string>();
		Parameter2Handler<UpdateTypes, List<string>> handler = (type, keys) => changes.Add(type + " " + string.Join(",", keys));
		_manager.Changed += handler;

		ManagerHub.Deliver("{'e':'tcc.add','cid':" + (int)TaskClass.Alliance + ",'tsc':[" + Task("a1", TaskStatus.Active) + "," +
		                   Task("a2", TaskStatus.Processing) + "," + Task("a3", TaskStatus.Complete) + "]}");
		ManagerHub.Deliver("{'e':'tcc.add','cid':" + (int)TaskClass.Vip + ",'tsc':[" + Task("v1", TaskStatus.Active) + "]}");
		Assert.Equal(1, _manager.GetAvailableTasksCountByClass(TaskClass.Alliance));
		Assert.Equal(1, _manager.ActiveAllianceTasksCount);
		Assert.Equal(1, _manager.CompletedAllianceTasksCount);
		// The task in Processing status is the one exposed as the class's active task. So v1,
		// still in Active status, leaves activeTaskVip null until the update below.
		Assert.Equal("a2", _manager.activeTaskAlliance.Id);
		Assert.Null(_manager.activeTaskVip);

		ManagerHub.Deliver("{'e':'tsc.upd','cid':" + (int)TaskClass.Vip + ",'tsc':[" + Task("v1", TaskStatus.Processing) + "]}");
		Assert.Equal("v1", _manager.activeTaskVip.Id);
		// The four tasks from both classes sit in one user-wide list.
		Assert.Equal(4, _user.Tasks.Count);

		ManagerHub.Deliver("{'e':'tsc.rmv','cid':" + (int)TaskClass.Alliance + ",'tsc':[{'tid':'a3'}]}");
		_manager.Changed -= handler;

		Assert.Equal(0, _manager.GetCompletedTasksCountByClass(TaskClass.Alliance));
		Assert.Equal(new[] { "Add a1,a2,a3", "Add v1", "Update v1", "Remove a3" }, changes);
	}

	[Fact]
	public void NewTasksTimeIsKeptAndRemoveAllEmptiesTheList()
	{
		float announced = -1;
		ParameterHandler<float> handler = time => announced = time;
		_manager.TasksTimeChanged += handler;
		ManagerHub.Deliver("{'e':'tcc.adt','t':3600,'s':3600}");
		_manager.TasksTimeChanged -= handler;
		Assert.InRange(_manager.tasksTime, 3590, 3600);
		// The announced time must match tasksTime to one decimal place.
		Assert.Equal(_manager.tasksTime, announced, 1);

		ManagerHub.Deliver("{'e':'tcc.add','cid':" + (int)TaskClass.Regular + ",'tsc':[" + Task("r1", TaskStatus.Active) + "]}");
		// Without a 'cid', this remove message empties the whole task list.
		ManagerHub.Deliver("{'e':'tcc.rmv'}");
		Assert.Empty(_user.Tasks);
	}
}
