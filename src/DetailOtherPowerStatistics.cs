/* The power page of the older town statistics: the player's power and experience. */
using Braredex.Vikings.Server.API;

public class DetailOtherPowerStatistics : DetailStatistics
{
    protected override void FillStatistics()
    {
        base.FillStatistics();
        CreateSeparatorTile(StatisticGroupType.Common, Language.Stronghold_Dialog.Power);
        // Power and quest power come from the current user, not from the kept statistics, so they
        // show real values even when Statistic is null.
        CreateItemTile(StatisticGroupType.Common, Language.Stronghold_Statistics_Power_Screen.TotalPower,
            Helper.FormatNumberWithSeparator(CoreBase.Game.User.Power), false);
        CreateItemTile(StatisticGroupType.Common, Language.Stronghold_Statistics_Power_Screen.Quests,
            Helper.FormatNumberWithSeparator(CoreBase.Game.User.QuestPower), false);
        // Experience comes from the kept statistics instead, and is 0 when Statistic is null or
        // lacks Xp.
        CreateItemTile(StatisticGroupType.Common, StatisticType.Xp, Language.Stronghold_Statistics_Common_Screen.Experience);
        CheckVisibility();
    }
}
