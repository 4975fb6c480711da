/*
 * Builds the looted-resources statistics for five resources. Each starts with a separator tile
 * named after the resource, followed by five item tiles in a fixed order: produced, spent,
 * produced in a player's city, produced in resource locations, and stolen from other players'
 * cities. Each row label is a shared template with the resource word inserted through
 * StringFormat.
 */
using Braredex.Vikings.Server.API;

namespace Veltelix
{
    public class DetailOtherGrabResourcesStatistics : global::DetailOtherGrabResourcesStatistics
    {
        public DetailOtherGrabResourcesStatistics()
        {
        }

        protected override void CreateFoodStatistics(DetailStatistics.StatisticGroupType groupType)
        {
            // The separator takes its caption from Language.Common, while the row templates get
            // the statistics screen's own resource word, so the two names come from different text
            // tables.
            CreateSeparatorTile(groupType, Language.Common.Food);
            // Each row ties one StatisticType to its label, and tiles are created in the order of
            // these calls.
            CreateItemTile(groupType, StatisticType.ProduceFood, StringFormat(Language.Stronghold_Statistics_Looted_Screen.Produced, Language.Stronghold_Statistics_Looted_Screen.Food));
            CreateItemTile(groupType, StatisticType.SpentFood, StringFormat(Language.Stronghold_Statistics_Looted_Screen.Spent, Language.Stronghold_Statistics_Looted_Screen.Food));
            // Every resource reuses the same five templates, so changing one template changes that
            // row for all five resources.
            CreateItemTile(groupType, StatisticType.ProudceFoodByAtackInPlayerCity, StringFormat(Language.Stronghold_Statistics_Looted_Screen.ProducedInPlayersCity, Language.Stronghold_Statistics_Looted_Screen.Food));
            CreateItemTile(groupType, StatisticType.ProduceFoodInResourceLocations, StringFormat(Language.Stronghold_Statistics_Looted_Screen.ProducedResourceInResourceLocations, Language.Stronghold_Statistics_Looted_Screen.Food));
            CreateItemTile(groupType, StatisticType.StealFood, StringFormat(Language.Stronghold_Statistics_Looted_Screen.StolenFromCitiesOfOtherPlayers, Language.Stronghold_Statistics_Looted_Screen.Food));
        }

        protected override void CreateWoodStatistics(DetailStatistics.StatisticGroupType groupType)
        {
            CreateSeparatorTile(groupType, Language.Common.Wood);
            CreateItemTile(groupType, StatisticType.ProduceWood, StringFormat(Language.Stronghold_Statistics_Looted_Screen.Produced, Language.Stronghold_Statistics_Looted_Screen.Wood));
            CreateItemTile(groupType, StatisticType.SpentWood, StringFormat(Language.Stronghold_Statistics_Looted_Screen.Spent, Language.Stronghold_Statistics_Looted_Screen.Wood));
            CreateItemTile(groupType, StatisticType.ProudceWoodByAtackInPlayerCity, StringFormat(Language.Stronghold_Statistics_Looted_Screen.ProducedInPlayersCity, Language.Stronghold_Statistics_Looted_Screen.Wood));
            CreateItemTile(groupType, StatisticType.ProduceWoodInResourceLocations, StringFormat(Language.Stronghold_Statistics_Looted_Screen.ProducedResourceInResourceLocations, Language.Stronghold_Statistics_Looted_Screen.Wood));
            CreateItemTile(groupType, StatisticType.StealWood, StringFormat(Language.Stronghold_Statistics_Looted_Screen.StolenFromCitiesOfOtherPlayers, Language.Stronghold_Statistics_Looted_Screen.Wood));
        }

        protected override void CreateMetalStatistics(DetailStatistics.StatisticGroupType groupType)
        {
            CreateSeparatorTile(groupType, Language.Common.Metal);
            // Metal rows are fed from the Gold statistic types, ProduceGold through StealGold,
            // while their captions say Metal.
            CreateItemTile(groupType, StatisticType.ProduceGold, StringFormat(Language.Stronghold_Statistics_Looted_Screen.Produced, Language.Stronghold_Statistics_Looted_Screen.Metal));
            CreateItemTile(groupType, StatisticType.SpentGold, StringFormat(Language.Stronghold_Statistics_Looted_Screen.Spent, Language.Stronghold_Statistics_Looted_Screen.Metal));
            CreateItemTile(groupType, StatisticType.ProudceGoldByAtackInPlayerCity, StringFormat(Language.Stronghold_Statistics_Looted_Screen.ProducedInPlayersCity, Language.Stronghold_Statistics_Looted_Screen.Metal));
            CreateItemTile(groupType, StatisticType.ProduceGoldInResourceLocations, StringFormat(Language.Stronghold_Statistics_Looted_Screen.ProducedResourceInResourceLocations, Language.Stronghold_Statistics_Looted_Screen.Metal));
            CreateItemTile(groupType, StatisticType.StealGold, StringFormat(Language.Stronghold_Statistics_Looted_Screen.StolenFromCitiesOfOtherPlayers, Language.Stronghold_Statistics_Looted_Screen.Metal));
        }

        protected override void CreateStoneStatistics(DetailStatistics.StatisticGroupType groupType)
        {
            CreateSeparatorTile(groupType, Language.Common.Stone);
            CreateItemTile(groupType, StatisticType.ProduceStone, StringFormat(Language.Stronghold_Statistics_Looted_Screen.Produced, Language.Stronghold_Statistics_Looted_Screen.Stone));
            CreateItemTile(groupType, StatisticType.SpentStone, StringFormat(Language.Stronghold_Statistics_Looted_Screen.Spent, Language.Stronghold_Statistics_Looted_Screen.Stone));
            CreateItemTile(groupType, StatisticType.ProudceStoneByAtackInPlayerCity, StringFormat(Language.Stronghold_Statistics_Looted_Screen.ProducedInPlayersCity, Language.Stronghold_Statistics_Looted_Screen.Stone));
            CreateItemTile(groupType, StatisticType.ProduceStoneInResourceLocations, StringFormat(Language.Stronghold_Statistics_Looted_Screen.ProducedResourceInResourceLocations, Language.Stronghold_Statistics_Looted_Screen.Stone));
            CreateItemTile(groupType, StatisticType.StealStone, StringFormat(Language.Stronghold_Statistics_Looted_Screen.StolenFromCitiesOfOtherPlayers, Language.Stronghold_Statistics_Looted_Screen.Stone));
        }

        protected override void CreateSilverStatistics(DetailStatistics.StatisticGroupType groupType)
        {
            CreateSeparatorTile(groupType, Language.Common.Silver);
            CreateItemTile(groupType, StatisticType.ProduceSilver, StringFormat(Language.Stronghold_Statistics_Looted_Screen.Produced, Language.Stronghold_Statistics_Looted_Screen.Silver));
            CreateItemTile(groupType, StatisticType.SpentSilver, StringFormat(Language.Stronghold_Statistics_Looted_Screen.Spent, Language.Stronghold_Statistics_Looted_Screen.Silver));
            CreateItemTile(groupType, StatisticType.ProudceSilverByAtackInPlayerCity, StringFormat(Language.Stronghold_Statistics_Looted_Screen.ProducedInPlayersCity, Language.Stronghold_Statistics_Looted_Screen.Silver));
            CreateItemTile(groupType, StatisticType.ProduceSilverInResourceLocations, StringFormat(Language.Stronghold_Statistics_Looted_Screen.ProducedResourceInResourceLocations, Language.Stronghold_Statistics_Looted_Screen.Silver));
            CreateItemTile(groupType, StatisticType.StealSilver, StringFormat(Language.Stronghold_Statistics_Looted_Screen.StolenFromCitiesOfOtherPlayers, Language.Stronghold_Statistics_Looted_Screen.Silver));
        }

        /// <summary>
        /// Formats a label template with one resource word, and falls back to a diagnostic string
        /// when there is nothing to format.
        /// </summary>
        private static string StringFormat(string str, string value)
        {
            // The guard keeps string.Format from getting a null template, which would throw. An
            // empty template with an empty or null value also takes this path, while an empty
            // template with a non-empty value still reaches Format and yields an empty string.
            if (str == null || (string.IsNullOrEmpty(str) && string.IsNullOrEmpty(value)))
            {
                // The fallback joins both inputs with fixed labels, so a missing template shows in
                // the tile caption instead of raising an exception.
                return "строка = " + str + " значение = " + value;
            }

            // For example, "Produced {0}" with "Food" gives "Produced Food". A template with an
            // index above {0} would make Format throw, since only one argument is supplied.
            return string.Format(str, value);
        }
    }
}
