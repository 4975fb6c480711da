/*
 * Competition states, with gaps and aliases: Completed, Closed, None and DateFinish share 5, the
 * Ready names share 6, and the Started names share 7. The default 0 matches no name.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum CompetitionStatus
    {
        Awrn = 2,
        Completed = 5,
        COMPL = Completed,
        Closed = Completed,
        None = Completed,
        DateFinish = Completed,
        Ready = 6,
        Open = Ready,
        TimeStart = Ready,
        ToCompletion = Ready,
        Started = 7,
        Active = Started,
        DateBegin = Started,
        InProgress = Started,
        Turn = 9,
        Processed = 13,
        RewardCanBeClaimed = 14,
        Rewarded = 15
    }
}
