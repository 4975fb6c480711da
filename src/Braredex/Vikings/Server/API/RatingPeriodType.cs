namespace Braredex.Vikings.Server.API
{
    public enum RatingPeriodType
    {
        None = 0,
        Week = 1
    }
}
