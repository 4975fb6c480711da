/*
 * Builds the economy tab of the castle statistics panel from values read through the inherited
 * GetStatisticValue. FillStatistics first runs the base filling. It then adds to the inherited
 * _scroll, in this order: a detail-button control resolved from the IoC container with the stored
 * content, a produced-resources group, a spent-resources group and a closing spacer. Each group
 * has one head row with a total, followed by value rows. The two clan rows each add five separate
 * statistic types into one figure.
 */
using Braredex.Vikings.Server.API;

namespace Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics
{
    public class EconomyStatisticTab : TownStatisticTab
    {
        /// <summary>
        /// Set once in the constructor and used only as the argument when resolving
        /// EconomyDetailButtons during FillStatistics.
        /// </summary>
        private readonly CastleStatisticsContent _content;

        public EconomyStatisticTab(CastleStatisticsContent content)
        {
            _content = content;
        }

        public override void FillStatistics()
        {
            base.FillStatistics();

            // Added before either group is created, so the buttons come ahead of both statistic
            // groups in the scroll's child order.
            _scroll.AddChild(IoCSetup.Resolve<EconomyDetailButtons>(_content));

            CreateResourcesProduction();
            CreateResourcesUsed();

            // Added after both groups, so the spacer ends the tab's content.
            _scroll.AddChild(new VBorderSpacingControl(3));
        }

        private void CreateResourcesProduction()
        {
            var group = CreateGroup();
            // The head total is read from ProductResources on its own rather than summed from the
            // rows below, so it need not equal their sum.
            CreateHead(
                group,
                Language.Stronghold_Statistics_Looted_Screen.ProducedResources,
                GetStatisticValue(StatisticType.ProductResources));
            CreateValue(group,
                Language.Stronghold_Statistics_Looted_Screen.ProducedInCity,
                GetStatisticValue(StatisticType.ResourcesProducedInTown));
            CreateValue(group,
                Language.Stronghold_Statistics_Looted_Screen.ProducedInResourceLocations,
                GetStatisticValue(StatisticType.ResourcesProducedInCamp));
            CreateValue(group, Language.NewStrongholdStatistics.rewardForTask,
                GetStatisticValue(StatisticType.ResourcesReceivedFromTasks));
            CreateValue(group, Language.NewStrongholdStatistics.rewardForQuest,
                GetStatisticValue(StatisticType.ResourcesReceivedFromQuests));
            // Five clan sources collapse into one row. For example, gift 10, stronghold items 0,
            // daily bonus 5, tasks 20 and wars 0 show as 35.
            CreateValue(group, Language.NewStrongholdStatistics.ReceivedFromClansmen,
                GetStatisticValue(StatisticType.ResourcesReceivedFromClanGift) +
                GetStatisticValue(StatisticType.ResourcesReceivedFromClanStrongholdItems) +
                GetStatisticValue(StatisticType.ResourcesReceivedFromClanDailyBonus) +
                GetStatisticValue(StatisticType.ResourcesReceivedFromClanTasks) +
                GetStatisticValue(StatisticType.ResourcesReceivedFromClanWars));
            CreateValue(group, Language.Stronghold_Statistics_Looted_Screen.StolenResourcesFromOtherCities,
                GetStatisticValue(StatisticType.LootedResources));
        }

        private void CreateResourcesUsed()
        {
            var group = CreateGroup();
            // As with production, the spent total is its own statistic, ResourcesUsed, and is not
            // derived from the rows beneath it.
            CreateHead(
                group,
                Language.Stronghold_Statistics_Looted_Screen.SpentResources, 
                GetStatisticValue(StatisticType.ResourcesUsed));
            CreateValue(group,
                Language.NewStrongholdStatistics.spentOnConstruction,
                GetStatisticValue(StatisticType.ResourceUsedByConstruction));
            CreateValue(group,
                Language.NewStrongholdStatistics.spentOnTraining,
                GetStatisticValue(StatisticType.ResourceUsedByTraining));
            CreateValue(group,
                Language.NewStrongholdStatistics.spentOnTroopUpkeep,
                GetStatisticValue(StatisticType.ResourceUsedByTroopsUpkeep));
            CreateValue(group,
                Language.NewStrongholdStatistics.spentOnKnowledge,
                GetStatisticValue(StatisticType.ResourceUsedByTechnologies));
            // Mirrors the clan receipt row by summing the five donation types into one figure.
            CreateValue(group, Language.NewStrongholdStatistics.SentToClansmen,
                GetStatisticValue(StatisticType.ResourcesDonatedToClanStrongholdItems) +
                GetStatisticValue(StatisticType.ResourcesDonatedToClanTasks) +
                GetStatisticValue(StatisticType.ResourcesDonatedToClanGift) +
                GetStatisticValue(StatisticType.ResourcesDonatedToClanWar) +
                GetStatisticValue(StatisticType.ResourcesDonatedToClanDailyBonus));
            // Pillage losses are listed in the spent group.
            CreateValue(group,
                Language.NewStrongholdStatistics.PillagedFromMyTown,
                GetStatisticValue(StatisticType.ResourcesUsedByPillage));
        }
    }
}
