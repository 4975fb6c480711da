
/// <summary>
/// Quest states Active, Completed and Closed, numbered from zero.
/// </summary>
public enum QuestStatus
{
    Active,
    Completed,
    Closed
}
