/*
 * Kinds of report bonus value, with Undefined as the default zero.
 */
namespace Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems
{
    public enum ReportBonusValueType
    {
        Undefined,
        Info,
        Required
    }
}
