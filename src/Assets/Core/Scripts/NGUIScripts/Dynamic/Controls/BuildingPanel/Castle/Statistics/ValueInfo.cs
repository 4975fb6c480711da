/*
 * Formats a statistic number as display text. Each instance fixes rounding digits, an optional
 * suffix, whether a leading sign is forced, and whether positive is the expected direction. The
 * static presets cover the plain, decimal and percent cases with and without a sign. ToString only
 * rounds, formats and adds the sign. IsPositive is not used here: StatisticDetails.FormatValue
 * reads it to decide whether the text is coloured.
 */
using System;
using UnityEngine;

namespace Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics
{
    public class ValueInfo
    {
        public static ValueInfo SimplePositive = new ValueInfo(false, true, string.Empty, 0);
        public static ValueInfo DecimalPositive = new ValueInfo(false, true, string.Empty, 2);
        public static ValueInfo PersentPositive = new ValueInfo(false, true, "%", 2);
        public static ValueInfo PersentNegative = new ValueInfo(false, false, "%", 2);

        public static ValueInfo SimplePositiveWithSign = new ValueInfo(true, true, string.Empty, 0);
        public static ValueInfo SimpleNegativeWithSign = new ValueInfo(true, false, string.Empty, 0);
        public static ValueInfo PersentPositiveWithSign = new ValueInfo(true, true, "%", 2);
        public static ValueInfo PersentNegativeWithSign = new ValueInfo(true, false, "%", 2);

        public readonly bool ShowSign;
        public readonly bool IsPositive;
        public readonly string Suffix;
        private readonly int _round;

        /// <summary>
        /// The round argument is the number of decimal digits kept by Math.Round in ToString; the
        /// presets use 0 or 2.
        /// </summary>
        public ValueInfo(bool showSign, bool isPositive, string suffix, int round = 2)
        {
            ShowSign = showSign;
            IsPositive = isPositive;
            Suffix = suffix;
            _round = round;
        }

        public string ToString(double value)
        {
            // Math.Round with only a digit count rounds halves to even, so 2.345 at 2 digits
            // becomes 2.34.
            value = Math.Round(value, _round);
            // The "%" branch uses the helper's four-argument overload and does not append Suffix
            // itself; other suffixes are appended after the separator-formatted number. With
            // ShowSign the magnitude is formatted and the sign is added below.
            var result = Suffix == "%"
                ? Helper.FormatNumberWithSeparator(ShowSign ? Math.Abs(value) : value, 0, ",", true)
                : string.Format("{0}{1}", Helper.FormatNumberWithSeparator(ShowSign ? Math.Abs(value) : value, ","), Suffix);

            // For example, -3.456 with PersentNegativeWithSign rounds to -3.46, its magnitude 3.46
            // is formatted, and "-" is prefixed. A value within float tolerance of zero gets no
            // sign at all.
            if (ShowSign)
              result = string.Format("{0}{1}", Mathf.Approximately((float)value, 0) ? string.Empty : value > 0 ? "+" : "-", result);

            return result;
        }
    }
}
