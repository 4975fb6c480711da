
/// <summary>
/// Quest change kinds, where QuestCompleted is another name for CompletedAdded at 0.
/// </summary>
public enum QuestChangedType
{
    CompletedAdded,
    QuestCompleted = CompletedAdded,
    CompletedDeleted,
    ClosedAdded
}
