/*
 * Task states: Active is 0, Processing and its two aliases are 1, and Complete or Completed is 2.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum TaskStatus
    {
        Active = 0,
        Processing = 1,
        Available = Processing,
        Progress = Processing,
        Complete = 2,
        Completed = Complete
    }
}
