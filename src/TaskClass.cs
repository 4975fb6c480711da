public enum TaskClass
{
    Study = 0,
    Building = 1,
    Recruit = 2,
    Alliance = 3,
    Vip = 4,
    Regular = 5
}
