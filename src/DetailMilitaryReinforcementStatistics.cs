/* The reinforcement page of the older town statistics: battles of the player's reinforcements. */
using Braredex.Vikings.Server.API;

public class DetailMilitaryReinforcementStatistics : DetailStatistics
{
    protected override void FillStatistics()
    {
        base.FillStatistics();
        // The row captions come from the reinforcements text set, while the separator caption
        // comes from Language.Common.
        var texts = Language.Stronghold_Statistics_Reinforcements_Screen;
        CreateSeparatorTile(StatisticGroupType.Common, Language.Common.Reinforcement);
        // Each StatisticType is looked up in the kept statistics; a missing one is written as 0.
        CreateItemTile(StatisticGroupType.Common, StatisticType.ReinforcementsAttacks, texts.BattlesOfYourReinforcements);
        CreateItemTile(StatisticGroupType.Common, StatisticType.ReinforcementsAttacksWin, texts.WinsOfYourReinforcements);
        CreateItemTile(StatisticGroupType.Common, StatisticType.ReinforcementsAttacksLose, texts.DefeatsOfYourReinforcements);
        CreateItemTile(StatisticGroupType.Common, StatisticType.ReinforcementKilledForceInAttack, texts.KilledEnemyForcesByYourReinforcements);
        CreateItemTile(StatisticGroupType.Common, StatisticType.ReinforcementKilledForceInDefense, texts.LostForcesInReinforcements);
        // All five rows are always created, so this group never has only its separator.
        CheckVisibility();
    }
}
