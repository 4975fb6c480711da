/*
 * Builds one expandable bonus row in a battle report: the bonus name, own and enemy values, and,
 * once expanded, one ReportMailBonusItem row per part of the bonus. Values come from an optional
 * formatter, or else from a signed, separator-formatted number. The constructor fills the bindable
 * label and value properties. ExpandClick toggles IsExpanded, creates the part rows on the first
 * expansion and afterwards only shows or hides them, then asks the parent panel to relayout.
 * PressStart and PressEnd switch UberEffectEnable on and off while the row is pressed.
 */
namespace Assets.Scripts.Prefabs.UI.MailSystem.Related.OldReport.MailSystem.ReportMail.ReportBonuses
{
    using System.Collections.Generic;
    using Assets.Core.Scripts.Helpers.ReportBonuses;
    using Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems;
    using EZData;
    using UnityEngine;

    public class ReportMailBonus : DynamicControl
    {
        /// <summary>
        /// Kept so that part rows built later in AddItemBlocks use the same formatter,
        /// question-mark setting and side visibility as this row.
        /// </summary>
        protected readonly ReportBonus Bonus;
        protected IReportBonusValueFormater Formater;
        protected bool ShowQuestrionMark;
        protected bool SelfValueVisible;
        protected bool EnemyValueVisible;

        private Transform _content;

        /// <summary>
        /// EZData properties that the prefab binds to; the public string and bool wrappers read and
        /// write them.
        /// </summary>
        private readonly Property<string> _privateBonusLabelProperty = new Property<string>();
        private readonly Property<string> _privateLeftValueProperty = new Property<string>();
        private readonly Property<string> _privateRightValueProperty = new Property<string>();
        private readonly Property<bool> _privateIsExpandedProperty = new Property<bool>();
        private readonly Property<bool> _privateUberEffectEnableProperty = new Property<bool>();

        public ReportMailBonus(ReportBonus bonus, IReportBonusValueFormater formater, bool showQuestionMark, bool selfValueVisible, bool enemyValueVisible)
            : base("Mail/Report/Block/BonusItem")
        {
            Bonus = bonus;
            Formater = formater;
            ShowQuestrionMark = showQuestionMark;
            SelfValueVisible = selfValueVisible;
            EnemyValueVisible = enemyValueVisible;
            BonusLabel = bonus.Name;
            // Column rule: with both sides visible, self goes left and enemy right. With only one
            // side visible, that side's value goes in the right column and the left stays empty.
            // With neither visible, both are empty.
            LeftValue = selfValueVisible && enemyValueVisible ? GetValue(bonus, ReportBonus.Side.Self, formater, showQuestionMark) : string.Empty;
            RightValue = enemyValueVisible ? GetValue(bonus, ReportBonus.Side.Enemy, formater, showQuestionMark) : (selfValueVisible ? GetValue(bonus, ReportBonus.Side.Self, formater, showQuestionMark) : string.Empty);
        }

        public Property<string> BonusLabelProperty
        {
            get
            {
                return _privateBonusLabelProperty;
            }
        }

        public string BonusLabel
        {
            get
            {
                return BonusLabelProperty.GetValue();
            }

            set
            {
                BonusLabelProperty.SetValue(value);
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

        public Property<bool> IsExpandedProperty
        {
            get
            {
                return _privateIsExpandedProperty;
            }
        }

        public bool IsExpanded
        {
            get
            {
                return IsExpandedProperty.GetValue();
            }

            set
            {
                IsExpandedProperty.SetValue(value);
            }
        }

        public Property<bool> UberEffectEnableProperty
        {
            get
            {
                return _privateUberEffectEnableProperty;
            }
        }

        public bool UberEffectEnable
        {
            get
            {
                return UberEffectEnableProperty.GetValue();
            }

            set
            {
                UberEffectEnableProperty.SetValue(value);
            }
        }

        public void ExpandClick()
        {
            // IsExpanded is flipped before UpdateItemsBlock, which reads it to decide between
            // building, showing or hiding the part rows.
            IsExpanded = !IsExpanded;
            UpdateItemsBlock();
            SoundManager.Instance.PlaySoundByName("click_base");
        }

        public void PressStart()
        {
            UberEffectEnable = true;
        }

        public void PressEnd()
        {
            UberEffectEnable = false;
        }

        public override Transform ContentTransform
        {
            get
            {
                // Caches the "content" child after the first lookup. Clean clears the cache so a
                // rebuilt instance is looked up afresh.
                return Instance == null ? null : _content ?? (_content = Instance.transform.Find("content"));
            }
        }

        public override void Clean()
        {
            base.Clean();

            _content = null;
        }

        protected virtual void AddItemBlocks()
        {
            // Copies Bonus.Items into a list so it can be sorted by key without touching the
            // bonus, giving a stable order of part rows.
            var items = new List<KeyValuePair<ReportBonusItemKey, ReportBonusItemValues>>(Bonus.Items);
            items.Sort((a, b) => a.Key.CompareTo(b.Key));
            for (var i = 0; i < items.Count; i++)
            {
                AddChild(IoCSetup.Resolve<ReportMailBonusItem>(Bonus, items[i], Formater, ShowQuestrionMark, SelfValueVisible, EnemyValueVisible));
            }

            // A spacer is added after the part rows and is shown or hidden together with them.
            AddChild(new VBorderSpacingControl(6));
        }

        protected virtual void SetItemBocksVisible(bool visible)
        {
            // Hides or shows every child, which here means only the part rows and the trailing
            // spacer.
            for (var i = 0; i < ChildCount; i++)
            {
                _childs[i].Visible = visible;
            }
        }

        private void UpdateItemsBlock()
        {
            if (!IsExpanded)
            {
                SetItemBocksVisible(false);
            }
            else
            {
                // Children are only ever added by AddItemBlocks, so a count of zero means this is
                // the first expansion. New children are visible, so no SetItemBocksVisible(true)
                // call is needed on that path.
                if (ChildCount == 0)
                {
                    AddItemBlocks();
                }
                else
                {
                    SetItemBocksVisible(true);
                }
            }

            // Without a parent panel the row changes its own children but nothing triggers a
            // relayout.
            if (ParentPanel != null)
            {
                ParentPanel.Update();
            }
        }

        private static string GetValue(ReportBonus bonus, ReportBonus.Side side, IReportBonusValueFormater formater, bool showQuestionMark)
        {
            // A formatter, when given, decides the whole text, including any question mark.
            if (formater != null)
            {
                return formater.FormatBonusValue(bonus, side, showQuestionMark);
            }

            // Without a formatter a missing value gives an empty string, whatever showQuestionMark
            // says. A positive value such as 1500 gets a "+" before its absolute value formatted
            // with "," separators.
            var value = bonus.GetValue(side);
            return value != null ? string.Format("{0}{1}", (float)value.Value > 0f ? "+" : ((float)value.Value < 0f ? "-" : string.Empty), Helper.FormatNumberWithSeparator(Mathf.Abs((float)value.Value), 0, ",", true)) : string.Empty;
        }
    }
}
