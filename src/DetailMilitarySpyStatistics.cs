/* The espionage page of the older town statistics: espionages made and repelled. */
using Braredex.Vikings.Server.API;

public class DetailMilitarySpyStatistics : DetailStatistics
{
    protected override void FillStatistics()
    {
        base.FillStatistics();
        // The captions come from the espionage text set; the separator uses the dialog text.
        var texts = Language.Stronghold_Statistics_Espionage_Screen;
        CreateSeparatorTile(StatisticGroupType.Common, Language.Stronghold_Dialog.Espionage);
        // The first three rows count espionages the player sent; the last two count defences
        // against enemy espionage.
        CreateItemTile(StatisticGroupType.Common, StatisticType.SpiesSent, texts.TotalEspionages);
        CreateItemTile(StatisticGroupType.Common, StatisticType.SpyAttacksWin, texts.SuccessfulEspionages);
        CreateItemTile(StatisticGroupType.Common, StatisticType.SpyAttacksLose, texts.UnsuccessfulEspionages);
        CreateItemTile(StatisticGroupType.Common, StatisticType.DefendsSpyWin, texts.SuccessfulDefensesAgainstEnemyEspionage);
        CreateItemTile(StatisticGroupType.Common, StatisticType.DefendsSpyLose, texts.UnsuccessfulDefensesAgainstEnemyEspionage);
        // The group always has five rows after its separator, so it is shown.
        CheckVisibility();
    }
}
