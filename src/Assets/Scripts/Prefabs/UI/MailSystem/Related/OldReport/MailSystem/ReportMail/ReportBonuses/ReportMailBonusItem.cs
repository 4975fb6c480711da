/*
 * Builds one part row shown under an expanded ReportMailBonus: a label and own/enemy values for a
 * single item of a ReportBonus. All text is computed once in the constructor and exposed through
 * bindable EZData properties that the prefab reads. It uses the same column rule as the parent
 * row, so its values line up with the bonus row above.
 */
namespace Assets.Scripts.Prefabs.UI.MailSystem.Related.OldReport.MailSystem.ReportMail.ReportBonuses
{
    using System.Collections.Generic;
    using Assets.Core.Scripts.Helpers.ReportBonuses;
    using Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems;
    using EZData;
    using UnityEngine;

    public class ReportMailBonusItem : DynamicControl
    {
        private readonly Property<string> _privateItemLabelProperty = new Property<string>();
        private readonly Property<string> _privateLeftValueProperty = new Property<string>();
        private readonly Property<string> _privateRightValueProperty = new Property<string>();

        public ReportMailBonusItem(ReportBonus bonus, KeyValuePair<ReportBonusItemKey, ReportBonusItemValues> item, IReportBonusValueFormater formater, bool showQuestionMark, bool selfValueVisible, bool enemyValueVisible)
            : base("Mail/Report/Block/ReportMailBonusItem")
        {
            // With a formatter the label is built from the item's values and key name; otherwise
            // the key name is used as is.
            ItemLabel = formater != null ? formater.FormatBonusItemLabel(item.Value, item.Key.Name) : item.Key.Name;
            // Left shows self only when both sides are visible. Right shows enemy when enemy is
            // visible, otherwise self when self is visible, and is empty when neither side is
            // visible.
            LeftValue = selfValueVisible && enemyValueVisible ? GetValue(bonus, item, ReportBonus.Side.Self, formater, showQuestionMark) : string.Empty;
            RightValue = enemyValueVisible ? GetValue(bonus, item, ReportBonus.Side.Enemy, formater, showQuestionMark)
                : (selfValueVisible ? GetValue(bonus, item, ReportBonus.Side.Self, formater, showQuestionMark) : string.Empty);
        }

        public Property<string> ItemLabelProperty
        {
            get
            {
                return _privateItemLabelProperty;
            }
        }

        public string ItemLabel
        {
            get
            {
                return ItemLabelProperty.GetValue();
            }

            set
            {
                ItemLabelProperty.SetValue(value);
            }
        }

        public Property<string> LeftValueProperty
        {
            get
            {
                return _privateLeftValueProperty;
            }
        }

        public string LeftValue
        {
            get
            {
                return LeftValueProperty.GetValue();
            }

            set
            {
                LeftValueProperty.SetValue(value);
            }
        }

        public Property<string> RightValueProperty
        {
            get
            {
                return _privateRightValueProperty;
            }
        }

        public string RightValue
        {
            get
            {
                return RightValueProperty.GetValue();
            }

            set
            {
                RightValueProperty.SetValue(value);
            }
        }

        private static string GetValue(
            ReportBonus bonus,
            KeyValuePair<ReportBonusItemKey, ReportBonusItemValues> item,
            ReportBonus.Side side,
            IReportBonusValueFormater formater,
            bool showQuestionMark)
        {
            // Formatter output takes precedence and receives the whole bonus as well as this
            // item's values.
            if (formater != null)
            {
                return formater.FormatBounsItemValue(bonus, item.Value, side, showQuestionMark);
            }

            // Values come from the item, not the bonus. A missing value shows "?" when
            // showQuestionMark is set, otherwise an empty string.
            var value = item.Value.GetValue(side);
            return value != null ? string.Format("{0}{1}", (float)value.Value > 0f ? "+" : ((float)value.Value < 0f ? "-" : string.Empty), Helper.FormatNumberWithSeparator(Mathf.Abs((float)value.Value), 0, ",", true)) : (showQuestionMark ? "?" : string.Empty);
        }
    }
}
