using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

/// <summary>
/// Texts of language.json for values of the game's enums.
/// </summary>
public static class LanguageHelper
{
    public static string GetRatingType(RatingType type)
    {
        return (string) Language.Ranking_Dialog.RatingType[(int) type];
    }

    /// <summary>
    /// Text shown in place of a rating of this type that the player doesn't have.
    /// </summary>
    public static string GetNoRatingType(RatingType type)
    {
        return (string) Language.Ranking_Dialog.RatingType_Zero[(int) type];
    }

    public static string GetRatingPeriod(RatingPeriodType period)
    {
        return (string) Language.Ranking_Dialog.Periods[(int) period];
    }

    /// <summary>
    /// Name of a competition's task; empty for a rule that has no text.
    /// </summary>
    public static string GetCompetitionRuleType(CompetitionRuleType rule)
    {
        JSONArray tasks = Language.DailyCompetitions_Dialog.TasksForCompetition;
        return (int) rule < tasks.Count ? (string) tasks[(int) rule] : string.Empty;
    }

    public static string GetHeroBonusTranslation(HeroSkillsType skill)
    {
        return (string) Language.Hero_Skills.Name[(int) skill];
    }

    /// <summary>
    /// Caption of a group of the hero's bonuses (DictionaryInfo's hero skill categories; 2: skills of
    /// no category).
    /// </summary>
    public static string GetLocalizedHeroSkillCategory(int category)
    {
        return (string) Language.listId["id" + (24650 + category)];
    }

    public static string GetDescriptionByBuildingBonusType(DictionaryInfo.BuildingBonusType type)
    {
        return (string) Language.listId["id" + (24600 + (int) type)];
    }
}
