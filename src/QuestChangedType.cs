
public enum QuestChangedType
{
    CompletedAdded,
    CompletedDeleted,
    ClosedAdded
}
