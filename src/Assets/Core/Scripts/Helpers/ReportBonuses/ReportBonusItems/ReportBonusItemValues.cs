/*
 * Keeps one report bonus source's totals per side. Each Add folds a value into the self or enemy
 * total through ReportBonusValue.Add, and GetValue reads it back; a side that got nothing gives
 * null.
 */
namespace Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems
{
    /// <summary>The own and the enemy's value of one part of a report bonus.</summary>
    public class ReportBonusItemValues : IReportBonusValueGetter
    {
        public ReportBonusValue? SelfValue { get; private set; }
        public ReportBonusValue? EnemyValue { get; private set; }

        public ReportBonusValue? GetValue(ReportBonus.Side side)
        {
            // Any side other than Self reads the enemy total.
            return side == ReportBonus.Side.Self ? SelfValue : EnemyValue;
        }

        public void Add(ReportBonus.Side side, ReportBonusValue value)
        {
            if (side == ReportBonus.Side.Self)
            {
                SelfValue = ReportBonusValue.Add(SelfValue, value);
            }
            else
            {
                EnemyValue = ReportBonusValue.Add(EnemyValue, value);
            }
        }
    }
}
