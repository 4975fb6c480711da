/*
 * The server's task events feed three handlers, which update User.Tasks in place and raise this
 * manager's events. The count and active-task properties scan User.Tasks on every read.
 * ChangedHandler adds, updates or removes each task by Id, keeps a timer only on Processing tasks
 * and passes the ids to Changed. TasksTimeHandler replaces the countdown to the next tasks. Clear
 * resets the tasks and the countdown without raising any event.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

/// <summary>
/// Keeps the tasks in User.Tasks (tcc.add, tsc.upd, tsc.rmv, tcc.rmv) and the time left until new tasks (tcc.adt).
/// </summary>
public class TaskManager : BaseManager
{
	public event Parameter2Handler<UpdateTypes, List<string>> Changed;
	public event ParameterHandler<float> TasksTimeChanged;
	public event EmptyHandler TasksRemoveAll;
	public event EmptyHandler Refresh;

	private TimerData _tasksTimer;

	public TaskManager()
	{
		CoreBase.Server.Task.Changed += ChangedHandler;
		CoreBase.Server.Task.TasksTime += TasksTimeHandler;
		CoreBase.Server.Task.TasksRemoveAll += TasksRemoveAllHandler;
	}

	public TaskData activeTaskSimple
	{
		get { return FindProcessing(TaskClass.Regular); }
	}

	public TaskData activeTaskAlliance
	{
		get { return FindProcessing(TaskClass.Alliance); }
	}

	public TaskData activeTaskVip
	{
		get { return FindProcessing(TaskClass.Vip); }
	}

	/// <summary>
	/// Seconds until the next tasks come, 0 when unknown or past.
	/// </summary>
	public float tasksTime
	{
		// A negative remainder is clamped, so a timer 3 s past its end gives 0.
		get { return _tasksTimer != null ? System.Math.Max(0f, _tasksTimer.RemainingTime) : 0f; }
	}

	public float Time
	{
		get { return tasksTime; }
	}

	public int ActiveAllianceTasksCount
	{
		get { return Count(TaskClass.Alliance, TaskStatus.Processing); }
	}

	public int ActiveVipTasksCount
	{
		get { return Count(TaskClass.Vip, TaskStatus.Processing); }
	}

	public int CompletedAllianceTasksCount
	{
		get { return Count(TaskClass.Alliance, TaskStatus.Complete); }
	}

	public int CompletedVipTasksCount
	{
		get { return Count(TaskClass.Vip, TaskStatus.Complete); }
	}

	public int GetAvailableTasksCountByClass(TaskClass taskClass)
	{
		// Available means status Active. Processing tasks are counted separately by the
		// Active*Count properties.
		return Count(taskClass, TaskStatus.Active);
	}

	public int GetCompletedTasksCountByClass(TaskClass taskClass)
	{
		return Count(taskClass, TaskStatus.Complete);
	}

	public void Clear()
	{
		if (_tasksTimer != null)
			RemoveTimer(_tasksTimer);
		_tasksTimer = null;
		if (User != null)
			User.Tasks.Clear();
	}

	private int Count(TaskClass taskClass, TaskStatus status)
	{
		// Without a user, every count is 0 and every lookup is null.
		if (User == null)
			return 0;
		int count = 0;
		foreach (TaskData task in User.Tasks.Values)
		{
			if (task.Class == taskClass && task.Status == status)
				count++;
		}
		return count;
	}

	private TaskData FindProcessing(TaskClass taskClass)
	{
		if (User == null)
			return null;
		foreach (TaskData task in User.Tasks.Values)
		{
			// The first Processing task of the class in the dictionary's enumeration order.
			if (task.Class == taskClass && task.Status == TaskStatus.Processing)
				return task;
		}
		return null;
	}

	private void ChangedHandler(UpdateTypes type, TaskEventData data)
	{
		var keys = new List<string>();
		foreach (TaskData task in data.Tasks)
		{
			keys.Add(task.Id);
			TaskData exist;
			// Left null for a task not yet stored.
			User.Tasks.TryGetValue(task.Id, out exist);
			if (type == UpdateTypes.Remove)
			{
				if (exist != null)
					RemoveTimer(exist);
				// Removal goes by Id alone, whether or not the task was known.
				User.Tasks.Remove(task.Id);
			}
			else
			{
				// A known task is updated in place, so holders of that object see the change; a
				// new task is stored as received.
				if (exist != null)
					exist.Update(task);
				else
					User.Tasks[task.Id] = exist = task;

				// Only a task under way runs out; its end asks the server for the changes.
				RemoveTimer(exist);
				if (exist.Status == TaskStatus.Processing)
					AddTimer(exist);
			}
		}

		if (Changed != null)
			Changed(type, keys);
	}

	private void TasksTimeHandler(TimerData data)
	{
		if (_tasksTimer != null)
			RemoveTimer(_tasksTimer);
		_tasksTimer = data;
		AddTimer(data);

		if (TasksTimeChanged != null)
			TasksTimeChanged(tasksTime);
		if (Refresh != null)
			Refresh();
	}

	private void TasksRemoveAllHandler()
	{
		foreach (TaskData task in User.Tasks.Values)
			RemoveTimer(task);
		User.Tasks.Clear();

		if (TasksRemoveAll != null)
			TasksRemoveAll();
		if (Refresh != null)
			Refresh();
	}
}
