using Braredex.Vikings.Server.API.Tutorial;

public enum QuestChangedType
{
    CompletedAdded,
    CompletedDeleted,
    ClosedAdded
}
