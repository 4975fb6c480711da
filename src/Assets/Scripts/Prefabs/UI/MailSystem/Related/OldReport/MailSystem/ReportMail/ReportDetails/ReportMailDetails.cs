/*
 * Provides the toggle button under a battle report block that shows or hides extra details and
 * raises StateChanged with the new state. The caption depends on the report type: monster attacks,
 * army details and plain reports each get their own show and hide texts, chosen in ToggleText.
 * ToggleDetails flips IsExpanded, refreshes the caption, notifies listeners and updates the
 * control. The armyDetails flag also feeds the preferable-size controller.
 */
namespace Assets.Scripts.Prefabs.UI.MailSystem.Related.OldReport.MailSystem.ReportMail.ReportDetails
{
    using EZData;

    public class ReportMailDetails : ReportMailBattleBlock
    {
        private readonly bool _armyDetails;
        private readonly bool _isMonsterAttack;

        private readonly Property<bool> _privateIsExpandedProperty = new Property<bool>();
        private readonly Property<string> _privateTextProperty = new Property<string>();

        /// <summary>
        /// Leaves both flags false, so the caption is always the generic more-detailed-information
        /// text.
        /// </summary>
        public ReportMailDetails(string prefab = "Details")
            : base(prefab)
        {
        }

        public ReportMailDetails(bool armyDetails = false, bool isMonsterAttack = false, string prefab = "Details")
            : base(prefab)
        {
            _armyDetails = armyDetails;
            _isMonsterAttack = isMonsterAttack;
        }

        /// <summary>
        /// Receives the new IsExpanded value after each ToggleDetails.
        /// </summary>
        public event ParameterHandler<bool> StateChanged;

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

                // Sets the generic caption; ToggleDetails then calls ToggleText, which replaces it
                // with the caption for this report type.
                Text = value ? Language.ReportsMoreDetailed_Dialogs.HideMoreDetailedInformation : Language.ReportsMoreDetailed_Dialogs.ShowMoreDetailedInformation;
            }
        }

        public Property<string> TextProperty
        {
            get
            {
                return _privateTextProperty;
            }
        }

        public string Text
        {
            get
            {
                return TextProperty.GetValue();
            }

            set
            {
                TextProperty.SetValue(value);
            }
        }

        public void ToggleDetails()
        {
            IsExpanded = !IsExpanded;
            ToggleText();
            // The click sound plays only when a listener is attached, so a toggle without
            // subscribers is silent.
            if (StateChanged != null)
            {
                SoundManager.Instance.PlaySoundByName("click_base");

                StateChanged(IsExpanded);
            }

            // Refreshes the control after the caption and state change.
            Update();
        }

        public override Point PreferableSize
        {
            get
            {
                // Passed to the size controller before the base size is computed, so army-details
                // buttons can be measured differently.
                _preferableSizeController.SetParameter("armyDetails", _armyDetails);
                return base.PreferableSize;
            }
        }

        protected override void CreateControls()
        {
            base.CreateControls();

            // Sets the initial caption from the current IsExpanded once the controls exist.
            ToggleText();
        }

        private void ToggleText()
        {
            // Monster attack takes precedence: when both flags are set, the hero-bonus texts are
            // used.
            if (_isMonsterAttack)
            {
                Text = IsExpanded ? Language.ReportsMoreDetailed_Dialogs.HideHeroBonus : Language.ReportsMoreDetailed_Dialogs.ShowHeroBonus;
            }
            else if(_armyDetails)
            {
                Text = IsExpanded ? Language.CommandCenter_MarchMoreDetailed_Screen.HideBonusesOfTroop : Language.CommandCenter_MarchMoreDetailed_Screen.ShowBonusesOfTroop;
            }
            else
            {
                Text = IsExpanded ? Language.ReportsMoreDetailed_Dialogs.HideMoreDetailedInformation : Language.ReportsMoreDetailed_Dialogs.ShowMoreDetailedInformation;
            }
        }
    }
}
