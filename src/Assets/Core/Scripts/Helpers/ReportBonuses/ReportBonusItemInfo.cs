using Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems;

namespace Assets.Core.Scripts.Helpers.ReportBonuses
{
    /// <summary>How one source (a bonus, boost, hero skill, armor, building...) shows in a report:
    /// the report bonus it adds to, its part's key and the battles and sides it acts in.</summary>
    public class ReportBonusItemInfo
    {
        public readonly ReportBonusType Type;
        public readonly ReportBonusItemKey Key;
        public readonly ReportBonusFilterType Filter;

        public ReportBonusItemInfo(ReportBonusType type, ReportBonusItemKey key, ReportBonusFilterType filter)
        {
            Type = type;
            Key = key;
            Filter = filter;
        }

        /// <summary>True when the source acts in the report's battle and side; None takes every source.</summary>
        public bool Matches(ReportBonusFilterType filter)
        {
            if (filter == ReportBonusFilterType.None)
            {
                return true;
            }

            return (Filter & filter & ReportBonusFilterType.AnyBattle) != 0
                && (Filter & filter & ReportBonusFilterType.AnySide) != 0;
        }
    }
}
