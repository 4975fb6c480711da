/*
 * Load-more footer preset with the competition "show more" text and the shared loading text.
 */
using UnityEngine;

public class CompetitionLoadMoreControl : LoadMoreControl
{
    public CompetitionLoadMoreControl() : base(Language.DailyCompetitions_Dialog.ShowMore, Language.Mail_Dialog.LoadingMessages)
    {
    }
}
