/*
 * Formats combat report bonus values as NGUI color-tagged text. Own values are colored better or
 * worse against the enemy's values, while enemy values take only the unknown or info color.
 * Missing values show as a colored dash, and a question-mark request hides the enemy value behind
 * a bare ?. Whole bonuses and item bonuses share this logic through IReportBonusValueGetter and
 * differ only in their unknown color.
 */
using ReportBonusItems = Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems;
using Assets.Core.Scripts.Helpers.ReportBonuses;
using Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems;
using UnityEngine;

namespace Veltelix
{
    public class ReportBonusValueFormater : IReportBonusValueFormater
    {
        /// <summary>
        /// Hex codes without brackets; the format strings wrap them in [..] tags.
        /// </summary>
        private const string BetterColor = "88c422";
        private const string WorseColor = "ff1c04";
        private const string InfoColor = "97907e";
        private const string BonusUnknownColor = "ffe49c";
        private const string ItemUnknownColor = "ffbf36";

        public string FormatBonusValue(ReportBonus bonus, ReportBonus.Side side, bool showQuestionMark)
        {
            if (side == ReportBonus.Side.Self)
            {
                return FormatSelfValue(bonus, bonus, showQuestionMark, BonusUnknownColor);
            }
            else
            {
                return FormatEnemyValue(bonus, showQuestionMark, BonusUnknownColor);
            }
        }

        public string FormatBounsItemValue(ReportBonus bonus, ReportBonusItems.ReportBonusItemValues values, ReportBonus.Side side, bool showQuestionMark)
        {
            if (side == ReportBonus.Side.Self)
            {
                return FormatSelfValue(bonus, values, showQuestionMark, ItemUnknownColor);
            }
            else
            {
                return FormatEnemyValue(values, showQuestionMark, ItemUnknownColor);
            }
        }

        /// <summary>
        /// The label turns info-colored only when each side is missing or an info value; any real
        /// value keeps it plain.
        /// </summary>
        public string FormatBonusItemLabel(ReportBonusItems.ReportBonusItemValues values, string label)
        {
            if ((!values.SelfValue.HasValue || values.SelfValue.Value.Type == ReportBonusValueType.Info)
                && (!values.EnemyValue.HasValue || values.EnemyValue.Value.Type == ReportBonusValueType.Info))
            {
                return string.Format("[{0}]{1}[-]", InfoColor, label);
            }

            return label;
        }

        private static string FormatSelfValue(ReportBonus bonus, ReportBonusItems.IReportBonusValueGetter valueGetter,
            bool showQuestionMark, string unknownColor)
        {
            ReportBonusItems.ReportBonusValue? selfValue = valueGetter.GetValue(ReportBonus.Side.Self);
            ReportBonusItems.ReportBonusValue? enemyValue = valueGetter.GetValue(ReportBonus.Side.Enemy);

            // With no own value, the result is a dash colored info when the enemy value is info,
            // and the unknown color otherwise.
            if (!selfValue.HasValue)
            {
                return FormatUnknownValue(unknownColor, enemyValue);
            }

            string color;
            if (selfValue.Value.Type == ReportBonusValueType.Info)
            {
                color = InfoColor;
            }
            else if(showQuestionMark || !enemyValue.HasValue || enemyValue.Value.Type == ReportBonusValueType.Info || Mathf.Approximately(selfValue.Value.Value, enemyValue.Value.Value))
            {
                color = unknownColor;
            }
            else
            {
                // The value is better when it is higher in the good direction: a positive bonus
                // with 20 against 10 is better, and a non-positive one with 20 against 10 is
                // worse.
                color = (bonus.IsPositive) == (selfValue.Value.Value > enemyValue.Value.Value) ? BetterColor : WorseColor;
            }

            return FormatValue(color, selfValue.Value.Value);
        }

        /// <summary>
        /// Enemy values never get better or worse colors; with showQuestionMark the bare ? has no
        /// color tag.
        /// </summary>
        private static string FormatEnemyValue(ReportBonusItems.IReportBonusValueGetter valueGetter, bool showQuestionMark, string unknownColor)
        {
            if(showQuestionMark)
            {
                return "?";
            }

            ReportBonusItems.ReportBonusValue? enemyValue = valueGetter.GetValue(ReportBonus.Side.Enemy);

            if (!enemyValue.HasValue)
            {
                // A missing enemy value shows as a dash colored by whether the own value is info.
                return FormatUnknownValue(unknownColor, valueGetter.GetValue(ReportBonus.Side.Self));
            }

            string color = enemyValue.Value.Type != ReportBonusValueType.Info ? unknownColor : InfoColor;
            return FormatValue(color, enemyValue.Value.Value);
        }

        private static string FormatValue(string color, float value)
        {
            // Writes the sign, then the magnitude; zero gets no sign, and -1500 becomes a minus
            // followed by the formatted 1500.
            return string.Format("[{0}]{1}{2}[-]", color, value > 0 ? "+" : value < 0 ? "-" : string.Empty,
                Helper.FormatNumberWithSeparator(Mathf.Abs(value), 0, ",", true));
        }

        private static string FormatUnknownValue(string unknownColor, ReportBonusItems.ReportBonusValue? enemyValue)
        {
            const string Format = "[{0}]-[-]";
            string valueColor;
            if (enemyValue.HasValue && enemyValue.Value.Type == ReportBonusValueType.Info)
            {
                valueColor = InfoColor;
            }
            else
            {
                valueColor = unknownColor;
            }

            return string.Format(Format, valueColor);
        }
    }
}
