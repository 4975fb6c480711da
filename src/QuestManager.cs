/*
 * Subscribes once, in the constructor, to three server quest events; each handler first changes
 * User.Quests and only then raises Changed with the same data and a type naming the event, so
 * listeners already read the new statuses.
 */
using Data;

/// <summary>
/// Keeps the quests' statuses in User.Quests from the server's completed (qsc.*) and closed (qsd.add) lists.
/// </summary>
public class QuestManager : BaseManager
{
	public event Parameter2Handler<QuestEventData, QuestChangedType> Changed;

	public QuestManager()
	{
		CoreBase.Server.Quest.CompletedQuestsAdded += CompletedAddedHandler;
		CoreBase.Server.Quest.CompletedQuestsDeleted += CompletedDeletedHandler;
		CoreBase.Server.Quest.ClosedQuestsAdded += ClosedAddedHandler;
	}

	private void CompletedAddedHandler(QuestEventData data)
	{
		User.Quests.CompleteQuests(data.QuestIds);
		RaiseChanged(data, QuestChangedType.CompletedAdded);
	}

	private void CompletedDeletedHandler(QuestEventData data)
	{
		foreach (int id in data.QuestIds)
		{
			// Only ids still marked Completed are dropped; a closed or unknown id keeps its
			// status.
			if (User.Quests.GetQuestStatus(id) == QuestStatus.Completed)
				User.Quests.QuestStatuses.Remove(id);
		}
		User.Quests.Update();
		RaiseChanged(data, QuestChangedType.CompletedDeleted);
	}

	private void ClosedAddedHandler(QuestEventData data)
	{
		User.Quests.CloseQuests(data.QuestIds);
		RaiseChanged(data, QuestChangedType.ClosedAdded);
	}

	private void RaiseChanged(QuestEventData data, QuestChangedType type)
	{
		if (Changed != null)
			Changed(data, type);
	}
}
