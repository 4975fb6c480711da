/* The defence page of the older town statistics: defences, won and lost. */
using Braredex.Vikings.Server.API;

public class DetailMilitaryDefenceStatistics : DetailStatistics
{
    protected override void FillStatistics()
    {
        base.FillStatistics();
        var texts = Language.Stronghold_Statistics_Defense_Screen;
        CreateSeparatorTile(StatisticGroupType.Common, Language.Stronghold_Dialog.Defense);
        // Totals, wins and losses come from separate statistic types, and the code does not check
        // that they add up.
        CreateItemTile(StatisticGroupType.Common, StatisticType.Defenses, texts.TotalDefenses);
        CreateItemTile(StatisticGroupType.Common, StatisticType.DefensesWin, texts.SuccessfulDefenses);
        CreateItemTile(StatisticGroupType.Common, StatisticType.DefensesLose, texts.UnsuccessfulDefenses);
        // All three rows are added even when their values are 0, so the group stays visible.
        CheckVisibility();
    }
}
