/*
 * Formats report bonus values and item labels for one side, optionally with a question mark.
 */
using ReportBonusItems = Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems;
using Assets.Core.Scripts.Helpers.ReportBonuses;

public interface IReportBonusValueFormater
{
    string FormatBonusValue(ReportBonus bonus, ReportBonus.Side side, bool showQuestionMark);

    /// <summary>
    /// Formats the values of a single item of a bonus for the given side.
    /// </summary>
    string FormatBounsItemValue(ReportBonus bonus, ReportBonusItems.ReportBonusItemValues values,
        ReportBonus.Side side, bool showQuestionMark);

    string FormatBonusItemLabel(ReportBonusItems.ReportBonusItemValues values, string label);
}
