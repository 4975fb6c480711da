/*
 * Copies the server's unit, recovery and resurrection events into the player's data. The
 * constructor subscribes to the three plugins. Each handler applies the event's list to a
 * dictionary: items are removed, updated in place, or added, matched by unit id or by queue key.
 * It then raises its own event with the update type, the city id and the ids or keys it touched.
 * Queue entries get a timer when they are first added and lose it when they are removed. Hidden
 * units are stored without raising any event.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

/// <summary>
/// Keeps each city's units (unt.*) and training queue (utq.*), and the player's wounded (lzr.*), healing queue
/// (lrr.*), fallen warriors and resurrection queue (rcv.*).
/// </summary>
public class UnitsManager : BaseManager
{
	/// <summary>
	/// Each event passes the update type, the city id and every id or queue key in the message, in
	/// message order.
	/// </summary>
	public event Parameter3Handler<UpdateTypes, int, List<UnitId>> Changed;
	public event Parameter3Handler<UpdateTypes, int, List<string>> QueueChanged;
	public event Parameter3Handler<UpdateTypes, int, List<UnitId>> RecoveryChanged;
	public event Parameter3Handler<UpdateTypes, int, List<string>> RecoveryQueueChanged;
	public event Parameter3Handler<UpdateTypes, int, List<UnitId>> ResurrectionChanged;
	public event Parameter3Handler<UpdateTypes, int, List<string>> ResurrectionQueueChanged;

	public UnitsManager()
	{
		CoreBase.Server.Unit.Changed += UnitsChangedHandler;
		CoreBase.Server.Unit.QueueChanged += UnitsQueueChangedHandler;
		CoreBase.Server.Unit.HideoutChanged += HideoutChangedHandler;
		CoreBase.Server.Recovery.RecoveryChanged += RecoveryChangedHandler;
		CoreBase.Server.Recovery.RecoveryQueueChanged += RecoveryQueueChangedHandler;
		CoreBase.Server.Resurrection.ResurrectionChanged += ResurrectionChangedHandler;
	}

	/// <summary>
	/// Whether the hospital may go: not while it holds wounded warriors or heals some.
	/// </summary>
	public bool CheckRecoveryUnits()
	{
		// Returns true only when both the wounded dictionary and the healing queue are empty;
		// otherwise it logs both counts and returns false.
		if (User.RecoveryUnits.Count == 0 && User.RecoveryQueue.Count == 0)
			return true;

		CoreBase.Log("UnitsManager.CheckRecoveryUnits: {0} wounded, {1} healing", User.RecoveryUnits.Count, User.RecoveryQueue.Count);
		return false;
	}

	#region Units

	private void UnitsChangedHandler(UpdateTypes type, UnitEventData data)
	{
		List<UnitId> ids = ApplyUnits(type, GetCity(data.CityId).Units, data);
		if (Changed != null)
			Changed(type, data.CityId, ids);
	}

	private void HideoutChangedHandler(UpdateTypes type, UnitEventData data)
	{
		ApplyUnits(type, GetCity(data.CityId).HidedUnits, data);
	}

	/// <summary>
	/// Every listed id is returned, including removals of ids that were never stored. An id that is
	/// already stored has its object updated in place, so other holders of that object see the
	/// change; a new id stores the incoming object itself.
	/// </summary>
	private static List<UnitId> ApplyUnits(UpdateTypes type, Dictionary<UnitId, UnitData> units, UnitEventData data)
	{
		var ids = new List<UnitId>();
		foreach (UnitData unit in data.List)
		{
			ids.Add(unit.Id);
			if (type == UpdateTypes.Remove)
				units.Remove(unit.Id);
			else if (units.ContainsKey(unit.Id))
				units[unit.Id].Update(unit);
			else
				units[unit.Id] = unit;
		}
		return ids;
	}

	private void UnitsQueueChangedHandler(UpdateTypes type, UnitEventData data)
	{
		// Training queue items are keyed by QueueKey rather than unit id, so two batches of the
		// same unit stay separate entries.
		Dictionary<string, UnitData> queue = GetCity(data.CityId).UnitsQueue;
		var keys = new List<string>();
		foreach (UnitData unit in data.List)
		{
			keys.Add(unit.QueueKey);
			UnitData exist;
			// TryGetValue leaves exist null when the key is absent. Without a stored item there is
			// no timer to stop, and only a newly stored item gets AddTimer.
			queue.TryGetValue(unit.QueueKey, out exist);
			if (type == UpdateTypes.Remove)
			{
				if (exist != null)
					RemoveTimer(exist);
				queue.Remove(unit.QueueKey);
			}
			else if (exist != null)
			{
				exist.Update(unit);
			}
			else
			{
				queue[unit.QueueKey] = unit;
				AddTimer(unit);
			}
		}

		if (QueueChanged != null)
			QueueChanged(type, data.CityId, keys);
	}

	#endregion

	#region Recovery and resurrection

	private void RecoveryChangedHandler(UpdateTypes type, RecoveryEventData data)
	{
		// A Remove message lists its units in RemovedList; every other update type uses UnitsList.
		List<UnitId> ids = ApplyRecoveryUnits(type, User.RecoveryUnits, type == UpdateTypes.Remove ? data.RemovedList : data.UnitsList);
		if (RecoveryChanged != null)
			RecoveryChanged(type, data.CityId, ids);
	}

	private void RecoveryQueueChangedHandler(UpdateTypes type, RecoveryEventData data)
	{
		List<string> keys = ApplyRecoveryQueue(type, User.RecoveryQueue, data.QueueList);
		if (RecoveryQueueChanged != null)
			RecoveryQueueChanged(type, data.CityId, keys);
	}

	/// <summary>
	/// rcv.* carries either the fallen warriors ("unt") or the resurrection queue ("lrr"); the plugin raises both of
	/// its events for each message, so one of them is enough.
	/// </summary>
	private void ResurrectionChangedHandler(UpdateTypes type, RecoveryEventData data)
	{
		// The two blocks are independent, so a message that carries both lists applies both and
		// raises both events.
		if (data.UnitsList.Count > 0)
		{
			List<UnitId> ids = ApplyRecoveryUnits(type, User.ResurrectionUnits, data.UnitsList);
			if (ResurrectionChanged != null)
				ResurrectionChanged(type, data.CityId, ids);
		}

		if (data.QueueList.Count > 0)
		{
			List<string> keys = ApplyRecoveryQueue(type, User.ResurrectionQueue, data.QueueList);
			if (ResurrectionQueueChanged != null)
				ResurrectionQueueChanged(type, data.CityId, keys);
		}
	}

	/// <summary>
	/// The stored value is replaced, not summed: {A, 5} followed by {A, 3} leaves A at 3. Remove
	/// drops the id whatever its count.
	/// </summary>
	private static List<UnitId> ApplyRecoveryUnits(UpdateTypes type, Dictionary<UnitId, int> units, List<RecoveryData> list)
	{
		var ids = new List<UnitId>();
		foreach (RecoveryData unit in list)
		{
			ids.Add(unit.Id);
			if (type == UpdateTypes.Remove)
				units.Remove(unit.Id);
			else
				units[unit.Id] = unit.Count;
		}
		return ids;
	}

	/// <summary>
	/// Follows the same add, update and remove pattern with timers as the training queue, for both
	/// the healing queue and the resurrection queue.
	/// </summary>
	private static List<string> ApplyRecoveryQueue(UpdateTypes type, Dictionary<string, RecoveryData> queue, List<RecoveryData> list)
	{
		var keys = new List<string>();
		foreach (RecoveryData item in list)
		{
			keys.Add(item.QueueKey);
			RecoveryData exist;
			queue.TryGetValue(item.QueueKey, out exist);
			if (type == UpdateTypes.Remove)
			{
				if (exist != null)
					RemoveTimer(exist);
				queue.Remove(item.QueueKey);
			}
			else if (exist != null)
			{
				exist.Update(item);
			}
			else
			{
				queue[item.QueueKey] = item;
				AddTimer(item);
			}
		}
		return keys;
	}

	#endregion
}
