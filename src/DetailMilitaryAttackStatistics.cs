/* The attack page of the older town statistics: attacks made, won and lost. */
using Braredex.Vikings.Server.API;

public class DetailMilitaryAttackStatistics : DetailStatistics
{
    protected override void FillStatistics()
    {
        base.FillStatistics();
        var texts = Language.Stronghold_Statistics_Common_Screen;
        CreateSeparatorTile(StatisticGroupType.Common, Language.Common.Attack);
        // Each row reads its number through GetStatisticValue, so a type missing from the reply
        // shows as 0 instead of being left out.
        CreateItemTile(StatisticGroupType.Common, StatisticType.Attacks, texts.TotalAttacks);
        CreateItemTile(StatisticGroupType.Common, StatisticType.AttacksWin, texts.SuccessfulAttacks);
        CreateItemTile(StatisticGroupType.Common, StatisticType.AttacksLose, texts.UnsuccessfulAttacks);
        // All three rows are always added, so the group always has more children than just its
        // separator.
        CheckVisibility();
    }
}
