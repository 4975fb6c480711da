namespace Braredex.Vikings.Server.API
{
    // Four periods, as Ranking_Dialog.Periods has four texts; the names of 2 and 3 are not known from the code.
    public enum RatingPeriodType
    {
        None = 0,
        Week = 1,
        Month = 2,
        AllTime = 3
    }
}
