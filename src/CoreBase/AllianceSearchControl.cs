        /*
         * Provides the alliance search bar. It holds the typed name, validates it when the search
         * button is clicked and raises OnClickEvent with it. It also relays every text change from
         * an input widget through OnChangedEvent. The info line shows either a found-alliance
         * count or a custom message. Owners subscribe to the two events, and Clean drops all
         * subscribers along with the input handler.
         */
        using System;
        using EZData;
        using UnityEngine;

        public class AllianceSearchControl : DynamicControl
        {
            public event ParameterHandler<string> OnClickEvent;
            public event ParameterHandler<string> OnChangedEvent;

            private readonly Property<string> _privateAllyNameProperty = new Property<string>();
            public Property<string> AllyNameProperty
            {
                get { return _privateAllyNameProperty; }
            }
            public string AllyName
            {
                get
                {
                    return AllyNameProperty.GetValue();
                }
                set
                {
                    AllyNameProperty.SetValue(value);
                }
            }

            private readonly Property<string> _privateInfoTitleProperty = new Property<string>();
            public Property<string> InfoTitleProperty
            {
                get { return _privateInfoTitleProperty; }
            }
            public string InfoTitle
            {
                get
                {
                    return InfoTitleProperty.GetValue();
                }
                set
                {
                    InfoTitleProperty.SetValue(value);
                }
            }

            private readonly Property<string> _privateSearchBtnTitleProperty = new Property<string>();
            public Property<string> SearchBtnTitleProperty
            {
                get { return _privateSearchBtnTitleProperty; }
            }
            public string SearchBtnTitle
            {
                get
                {
                    return SearchBtnTitleProperty.GetValue();
                }
                set
                {
                    SearchBtnTitleProperty.SetValue(value); 
                }
            }
            private UIInputEx _input;

            public AllianceSearchControl() : base("AlliancePanel/AllianceSearchControl")
            {
            }

            /// <summary>
            /// Accepts 1 to 20 characters. An empty name or one of 21 characters shows an alert
            /// whose close action plays a sound and goes back, and no event is raised.
            /// CreateControls sets AllyName to an empty string, so its Length is readable from then
            /// on.
            /// </summary>
            public void SearchClick()
            {
                if(AllyName.Length < 1 || AllyName.Length > 20)
                {
                    PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToEnterAtLeast3Symbols, () =>
                    {
                        SoundManager.Instance.PlaySoundByName("window_close");
                        PanelManager.Back();
                    }, Language.Common.Close);

                    return;
                }
                if (OnClickEvent != null)
                    OnClickEvent(AllyName);
            }

            public override void Clean()
            {
                base.Clean();
                // Setting the events to null drops every subscriber at once, so owners do not have
                // to unsubscribe.
                OnClickEvent = null;
                OnChangedEvent = null;

                if (_input != null)
                    _input.Changed -= ChangedHandler;
            }

            protected override void CreateControls()
            {
                base.CreateControls();
                SetFindedAlliances(0);
                SearchBtnTitle = Language.Common.Search;
                AllyName = string.Empty;
                // FindObjectOfType returns the first active UIInputEx anywhere in the loaded
                // scene, not one searched under this control. If none exists, text changes are
                // never relayed.
                _input = UnityEngine.Object.FindObjectOfType<UIInputEx>();
                if (_input == null)
                    return;
                _input.Changed += ChangedHandler;
            }
            /// <summary>
            /// Forwards the widget's current text, not AllyName.
            /// </summary>
            private void ChangedHandler(object sender, EventArgs e)
            {
                if (OnChangedEvent != null)
                    OnChangedEvent(_input.value);
            }

            /// <summary>
            /// The count is wrapped in a color tag and inserted into the localized found-clans
            /// text; CreateControls starts it at 0.
            /// </summary>
            public virtual void SetFindedAlliances(int count)
            {
                InfoTitle = string.Format(Language.Alliance_PlayerNotIn_Dialog.DataClanAreUpdatedEveryHourFoundClan, "[" + "fffaad" + "]" + count + "[-]");
            }
            /// <summary>
            /// Replaces the whole info line with the message, wrapped in the same color tag used
            /// for the count.
            /// </summary>
            public virtual void SetMessage(string message)
            {
                InfoTitle = "[" + "fffaad" + "]" + message + "[-]";
            }
        }
