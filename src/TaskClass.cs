/// <summary>
/// Kinds of task, with explicit numbers that don't follow declaration order.
/// </summary>
public enum TaskClass
{
    Regular = 5,
    Alliance = 3,
    Vip = 4,
    Study = 0,
    Building = 1,
    Recruit = 2
}
