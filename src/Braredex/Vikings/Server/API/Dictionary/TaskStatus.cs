namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum TaskStatus
    {
        Active = 0,
        Available = Active,
        Processing = 1,
        Progress = Processing,
        Complete = 2,
        Completed = Complete
    }
}
