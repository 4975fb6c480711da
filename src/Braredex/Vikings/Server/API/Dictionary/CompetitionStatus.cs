namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum CompetitionStatus
    {
        None = 0,
        COMPL = 1,
        Awrn = 2,
        Open = 3,
        Active = 4,
        Completed = 5,
        Ready = 6,
        Started = 7,
        Closed = 8,
        Turn = 9,
        DateBegin = 10,
        TimeStart = 11,
        DateFinish = 12,
        Processed = 13,
        RewardCanBeClaimed = 14,
        Rewarded = 15,
        InProgress = 16,
        ToCompletion = 17
    }
}
