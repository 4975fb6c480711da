/*
 * Lets an alliance member switch enlistment between opened and closed and save the choice to the
 * server. CreateControls reads the alliance's current status into both Switched and _oldValue and
 * fills the localized texts. SwitchButtonClick updates Switched. SaveButtonClick compares Switched
 * with _oldValue before calling ChangeStatus and going back.
 */
using EZData;
using Braredex.Vikings.Server.API;

    public class AllianceStatusChangeDialogContent : AllianceChangeInfoControl
    {
        private readonly Property<string> _privateShortMessageProperty = new Property<string>();
        public Property<string> ShortMessageProperty
        {
            get { return _privateShortMessageProperty; }
        }
        public string ShortMessage
        {
            get
            {
                return ShortMessageProperty.GetValue();
            }
            set
            {
                ShortMessageProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateMessageProperty = new Property<string>();
        public Property<string> MessageProperty
        {
            get { return _privateMessageProperty; }
        }
        public string Message
        {
            get
            {
                return MessageProperty.GetValue();
            }
            set
            {
                MessageProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateClosedStatusTextProperty = new Property<string>();
        public Property<string> ClosedStatusTextProperty
        {
            get { return _privateClosedStatusTextProperty; }
        }
        public string ClosedStatusText
        {
            get
            {
                return ClosedStatusTextProperty.GetValue();
            }
            set
            {
                ClosedStatusTextProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateOpenedStatusTextProperty = new Property<string>();
        public Property<string> OpenedStatusTextProperty
        {
            get { return _privateOpenedStatusTextProperty; }
        }
        public string OpenedStatusText
        {
            get
            {
                return OpenedStatusTextProperty.GetValue();
            }
            set
            {
                OpenedStatusTextProperty.SetValue(value);
            }
        }

        /// <summary>
        /// True means opened; the switch button and the save logic both use this mapping.
        /// </summary>
        private readonly Property<bool> _privateSwitchedProperty = new Property<bool>();
        public Property<bool> SwitchedProperty
        {
            get { return _privateSwitchedProperty; }
        }
        public bool Switched
        {
            get
            {
                return SwitchedProperty.GetValue();
            }
            set
            {
                SwitchedProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateSaveButtonTextProperty = new Property<string>();
        public Property<string> SaveButtonTextProperty
        {
            get { return _privateSaveButtonTextProperty; }
        }
        public string SaveButtonText
        {
            get
            {
                return SaveButtonTextProperty.GetValue();
            }
            set
            {
                SaveButtonTextProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateCancelButtonTextProperty = new Property<string>();
        public Property<string> CancelButtonTextProperty
        {
            get { return _privateCancelButtonTextProperty; }
        }
        public string CancelButtonText
        {
            get
            {
                return CancelButtonTextProperty.GetValue();
            }
            set
            {
                CancelButtonTextProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Status at the time the content was built, used only to detect whether the user changed
        /// anything.
        /// </summary>
        private bool _oldValue;

        public AllianceStatusChangeDialogContent() : base("AlliancePanel/AllianceChangeStatusDialog")
        {
        }

        /// <summary>
        /// The binding's parameter must be a boxed bool, since any other value makes the cast
        /// throw.
        /// </summary>
        public void SwitchButtonClick(object param)
        {
            Switched = (bool)param;
        }
        
        /// <summary>
        /// If the selection is unchanged, an alert is shown whose close action goes back, and
        /// nothing is sent. Otherwise the new status is sent and the dialog closes at once, without
        /// waiting for the server. For example, an alliance loaded as closed and switched on sends
        /// Opened.
        /// </summary>
        public void SaveButtonClick()
        {
            if (Switched == _oldValue)
            {
                PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaventMadeAnyChanges, PanelManager.Back, Language.Common.Close);
                return;
            }

            CoreBase.Server.Alliance.ChangeStatus(Switched ? AllianceStatusType.Opened : AllianceStatusType.Closed);
            PanelManager.Back();
        }

        /// <summary>
        /// Leaves without sending anything, so the selection is discarded.
        /// </summary>
        public void CancelButtonClick()
        {
            PanelManager.Back();
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            IsFlexibleWidth = IsFlexibleHeight = true;
            // Requires the user to belong to an alliance, because its status is read directly.
            // Both values start equal, so saving straight away shows the no-changes alert.
            Switched = _oldValue = CoreBase.Game.User.Alliance.AllianceStatus == AllianceStatusType.Opened;
            
            ShortMessage = Language.Alliance_PlayerIn_EnlistmentToClan_Screen.DoYouWantToChangeEnlistmentRules;
            Message = Language.Alliance_PlayerIn_EnlistmentToClan_Screen.WithOpenEnlistmentPlayersWhoAppliedToJoinClanWillBeAcceptedAutomatically;
            ClosedStatusText = Language.Alliance_PlayerIn_EnlistmentToClan_Screen.ClosedEnlistment;
            OpenedStatusText = Language.Alliance_PlayerIn_EnlistmentToClan_Screen.OpenedEnlistment;
            SaveButtonText = Language.Common.Save;
            CancelButtonText = Language.Common.Cancel;
        }
    }
