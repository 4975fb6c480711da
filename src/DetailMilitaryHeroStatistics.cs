/* The hero page of the older town statistics: the hero's level and experience, then the opened
 * skills row that each version draws its own way. */
public abstract class DetailMilitaryHeroStatistics : DetailStatistics
{
    protected abstract void CreateAmountOpenSkills(StatisticGroupType groupType);

    protected override void FillStatistics()
    {
        base.FillStatistics();
        var texts = Language.Stronghold_Statistics_Common_Screen;
        CreateSeparatorTile(StatisticGroupType.Common, Language.Stronghold_Dialog.Hero);
        var hero = Statistic != null ? Statistic.Hero : null;
        if (hero != null)
        {
            CreateItemTile(StatisticGroupType.Common, texts.Level, hero.Level.ToString(), false);
            CreateItemTile(StatisticGroupType.Common, texts.Experience, Helper.FormatNumberWithSeparator(hero.Xp), false);
        }

        CreateAmountOpenSkills(StatisticGroupType.Common);
        CheckVisibility();
    }
}
