/* The researches page of the older town statistics: the research bonuses the player has learned. */
using Braredex.Vikings.Server.API.Dictionary;

public class DetailBonusResearchesStatistics : DetailStatistics
{
    protected override void FillStatistics()
    {
        base.FillStatistics();
        CreateSeparatorTile(StatisticGroupType.Common, Language.Stronghold_Dialog.Researches);
        // Loops over every ResearchType value, not only the researches the player has learned.
        foreach (ResearchType type in System.Enum.GetValues(typeof(ResearchType)))
        {
            var value = DataHelper.GetUserResearchValue(type);
            // Researches with a value of zero or less get no row, so the group can end up holding
            // only its separator, and CheckVisibility then hides it.
            if (value > 0)
            {
                // The value is formatted with separators, then as a percent, and prefixed with
                // "+".
                CreateItemTile(StatisticGroupType.Common, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.KnowledgeStatistics,
                    Language.Researches.Name[(int)type]), "+" + Helper.FormatPercent(Helper.FormatNumberWithSeparator(value)), false);
            }
        }

        CheckVisibility();
    }
}
