namespace Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems
{
    /// <summary>One side's value of a report bonus or of one of its items: Required when it acts in
    /// the report's battle, Info when it is shown for information only.</summary>
    public struct ReportBonusValue
    {
        public readonly float Value;
        public readonly ReportBonusValueType Type;

        public ReportBonusValue(float value, ReportBonusValueType type)
        {
            Value = value;
            Type = type;
        }

        public static explicit operator float(ReportBonusValue value)
        {
            return value.Value;
        }

        /// <summary>Sum of two values: Required when either is.</summary>
        public static ReportBonusValue? Add(ReportBonusValue? a, ReportBonusValue b)
        {
            if (!a.HasValue)
            {
                return b;
            }

            var type = a.Value.Type == ReportBonusValueType.Required || b.Type == ReportBonusValueType.Required
                ? ReportBonusValueType.Required : ReportBonusValueType.Info;
            return new ReportBonusValue(a.Value.Value + b.Value, type);
        }
    }
}
