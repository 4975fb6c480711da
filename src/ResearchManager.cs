/*
 * Subscribes in its constructor to the server's research and queue events. Each handler applies
 * the whole batch first, then raises its own event once with the types or queue keys of every
 * entry, removed ones included.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

/// <summary>
/// Keeps the learnt researches' levels (rsc.*) in User.Research and the running ones (rsq.*) in User.ResearchQueue.
/// </summary>
public class ResearchManager : BaseManager
{
	public event Parameter2Handler<UpdateTypes, List<ResearchType>> Changed;
	public event Parameter2Handler<UpdateTypes, List<string>> QueueChanged;

	public ResearchManager()
	{
		CoreBase.Server.Research.Changed += ChangedHandler;
		CoreBase.Server.Research.QueueChanged += QueueChangedHandler;
	}

	/// <summary>
	/// A linear scan: returns the first queued research of that type in the dictionary's order, or
	/// null.
	/// </summary>
	public static ResearchData FindResearchQueueByType(ResearchType type)
	{
		foreach (ResearchData research in User.ResearchQueue.Values)
		{
			if (research.Type == type)
				return research;
		}
		return null;
	}

	private void ChangedHandler(UpdateTypes type, ResearchEventData data)
	{
		var types = new List<ResearchType>();
		foreach (ResearchData research in data.List)
		{
			// Any update type but Remove stores the level, adding the type if it is new.
			if (type == UpdateTypes.Remove)
				User.Research.Remove(research.Type);
			else
				User.Research[research.Type] = research.Level;
			types.Add(research.Type);
		}

		if (Changed != null)
			Changed(type, types);
	}

	private void QueueChangedHandler(UpdateTypes type, ResearchEventData data)
	{
		var keys = new List<string>();
		foreach (ResearchData research in data.List)
		{
			ResearchData exist;
			User.ResearchQueue.TryGetValue(research.QueueKey, out exist);
			if (type == UpdateTypes.Remove)
			{
				if (exist != null)
					RemoveTimer(exist);
				User.ResearchQueue.Remove(research.QueueKey);
			}
			else if (exist != null)
			{
				// The stored object is updated in place, so code holding it sees the new values,
				// and no second timer is added.
				exist.Update(research);
			}
			else
			{
				User.ResearchQueue[research.QueueKey] = research;
				AddTimer(research);
			}
			keys.Add(research.QueueKey);
		}

		if (QueueChanged != null)
			QueueChanged(type, keys);
	}
}
