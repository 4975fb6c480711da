/* The common military page of the older town statistics: troops trained, lost, healed and destroyed. */
using Braredex.Vikings.Server.API;

public class DetailMilitaryCommonStatistics : DetailStatistics
{
    protected override void FillStatistics()
    {
        base.FillStatistics();
        var texts = Language.Stronghold_Statistics_Common_Screen;
        CreateSeparatorTile(StatisticGroupType.Common, Language.Stronghold_Dialog.Miscellaneous);
        // The four rows read the kept statistics by StatisticType; missing entries show 0.
        CreateItemTile(StatisticGroupType.Common, StatisticType.UnitsTrained, texts.TrainedWarriors);
        CreateItemTile(StatisticGroupType.Common, StatisticType.UnitsLost, texts.LostForces);
        CreateItemTile(StatisticGroupType.Common, StatisticType.Healed, texts.RecoveredWarriorsInInfirmary);
        CreateItemTile(StatisticGroupType.Common, StatisticType.UnitsKilled, texts.DestroyedEnemyForces);
        // The group is never left with only its separator, because every row is added whatever its
        // value.
        CheckVisibility();
    }
}
