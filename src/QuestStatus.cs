using Braredex.Vikings.Server.API.Tutorial;

public enum QuestStatus
{
    Active,
    Completed,
    Closed
}
