using System.Collections.Generic;
using Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems;

namespace Assets.Core.Scripts.Helpers.ReportBonuses
{
    /// <summary>One bonus row of a battle report: its type and name, and its parts (the sources that
    /// add to it) with the own and the enemy's values.</summary>
    public class ReportBonus : IReportBonusValueGetter
    {
        public enum Side
        {
            Self,
            Enemy
        }

        private readonly Dictionary<ReportBonusItemKey, ReportBonusItemValues> _items =
            new Dictionary<ReportBonusItemKey, ReportBonusItemValues>();

        public ReportBonus(ReportBonusType type)
        {
            Type = type;
        }

        public ReportBonusType Type { get; private set; }

        public string Name
        {
            get { return ReportBonusHelper.GetBonusName(Type); }
        }

        /// <summary>True when a greater value is the better one (costs are the other way round).</summary>
        public bool IsPositive
        {
            get { return Type != ReportBonusType.SpellPowerCost && Type != ReportBonusType.HeroConsumptionSpellPower; }
        }

        public IEnumerable<KeyValuePair<ReportBonusItemKey, ReportBonusItemValues>> Items
        {
            get { return _items; }
        }

        /// <summary>The sum of the parts' values of a side, or null when no part has one.</summary>
        public ReportBonusValue? GetValue(Side side)
        {
            ReportBonusValue? result = null;
            foreach (var item in _items.Values)
            {
                var value = item.GetValue(side);
                if (value.HasValue)
                {
                    result = ReportBonusValue.Add(result, value.Value);
                }
            }

            return result;
        }

        public void Add(ReportBonusItemKey key, Side side, ReportBonusValue value)
        {
            ReportBonusItemValues values;
            if (!_items.TryGetValue(key, out values))
            {
                values = new ReportBonusItemValues();
                _items.Add(key, values);
            }

            values.Add(side, value);
        }
    }
}
