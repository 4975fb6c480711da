/*
 * Contract for getting a nullable report bonus value for one side of a report.
 */
namespace Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems
{
    public interface IReportBonusValueGetter
    {
        ReportBonusValue? GetValue(ReportBonus.Side side);
    }
}
