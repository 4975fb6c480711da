/*
 * Shows one alliance from a search result as a row. It fills localized labels, counts and the
 * crest from an AllianceData snapshot and decides which join, request and info buttons the row
 * offers. CreateControls fills the bound properties once and calls UpdateButtons. UpdateButtons
 * weighs the user's current alliance, the leader's kingdom against the user's, the alliance's open
 * or closed status and whether it is full. The _alreadySendRequest flag is the shared state:
 * SendMemberRequestClick and BlockSendRequest set it and rerun UpdateButtons. The info button
 * subscribes to the server's AllianceInfo event and opens EnemyAlliancePanel when the matching
 * reply arrives; Clean detaches that handler.
 */
using System;
using Data;
using UnityEngine;
using Braredex.Vikings.Server.API;

    public class AllianceSearchItemControl : AllianceItemWithCrest
    {
        /// <summary>
        /// Snapshot passed in at construction. Every label, count, button rule and server request
        /// in this row reads from it, and nothing here refreshes it.
        /// </summary>
        protected readonly AllianceData _allianceData;
        /// <summary>
        /// True once a membership request for this alliance counts as sent. It blocks further sends
        /// and changes the layout UpdateButtons chooses.
        /// </summary>
        protected bool _alreadySendRequest = false;

        private UnityEngine.GameObject _innerContent;
        public UnityEngine.GameObject InnerContent
        {
            get
            {
                // Looks up the child named content lazily and caches it. Until the prefab instance
                // exists the getter returns null and retries on the next call. Unity's overloaded
                // bool test treats a destroyed cached object as missing, so it is looked up again.
                if (!_innerContent && Instance)
                {
                    _innerContent = Instance.transform.Find("content").gameObject;
                }
                return _innerContent;
            }
        }

        private readonly EZData.Property<string> _privateNameProperty = new EZData.Property<string>();
        public EZData.Property<string> NameProperty
        {
            get { return _privateNameProperty; }
        }
        public string Name
        {
            get
            {
                return NameProperty.GetValue();
            }
            set
            {
                NameProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Selector set by UpdateButtons. A full alliance gets 3, or 0 when a request was already
        /// sent. An alliance with room gets 1 if opened and 2 if closed.
        /// </summary>
        private readonly EZData.Property<int> _privateAdditionalRegionProperty = new EZData.Property<int>();
        public EZData.Property<int> AdditionalRegionProperty
        {
            get { return _privateAdditionalRegionProperty; }
        }
        public int AdditionalRegion
        {
            get
            {
                return AdditionalRegionProperty.GetValue();
            }
            set
            {
                AdditionalRegionProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateAllianceTypeProperty = new EZData.Property<string>();
        public EZData.Property<string> AllianceTypeProperty
        {
            get { return _privateAllianceTypeProperty; }
        }
        public string AllianceType
        {
            get
            {
                return AllianceTypeProperty.GetValue();
            }
            set
            {
                AllianceTypeProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateAlliancePowerProperty = new EZData.Property<string>();
        public EZData.Property<string> AlliancePowerProperty
        {
            get { return _privateAlliancePowerProperty; }
        }
        public string AlliancePower
        {
            get
            {
                return AlliancePowerProperty.GetValue();
            }
            set
            {
                AlliancePowerProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateAllianceLanguageProperty = new EZData.Property<string>();
        public EZData.Property<string> AllianceLanguageProperty
        {
            get { return _privateAllianceLanguageProperty; }
        }
        public string AllianceLanguage
        {
            get
            {
                return AllianceLanguageProperty.GetValue();
            }
            set
            {
                AllianceLanguageProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateAllianceTypeText = new EZData.Property<string>();
        public EZData.Property<string> AllianceTypeTextProperty
        {
            get { return _privateAllianceTypeText; }
        }
        public string AllianceTypeText
        {
            get
            {
                return AllianceTypeTextProperty.GetValue();
            }
            set
            {
                AllianceTypeTextProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateAlliancePowerCount = new EZData.Property<string>();
        public EZData.Property<string> AlliancePowerCountProperty
        {
            get { return _privateAlliancePowerCount; }
        }
        public string AlliancePowerCount
        {
            get
            {
                return AlliancePowerCountProperty.GetValue();
            }
            set
            {
                AlliancePowerCountProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateLanguageIcon = new EZData.Property<string>();
        public EZData.Property<string> LanguageIconProperty
        {
            get { return _privateLanguageIcon; }
        }
        public string LanguageIcon
        {
            get
            {
                return LanguageIconProperty.GetValue();
            }
            set
            {
                LanguageIconProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateAllianceLanguageText = new EZData.Property<string>();
        public EZData.Property<string> AllianceLanguageTextProperty
        {
            get { return _privateAllianceLanguageText; }
        }
        public string AllianceLanguageText
        {
            get
            {
                return AllianceLanguageTextProperty.GetValue();
            }
            set
            {
                AllianceLanguageTextProperty.SetValue(value);
            }
        }
        
        private readonly EZData.Property<string> _privateDisableButtonTextProperty = new EZData.Property<string>();
        public EZData.Property<string> DisableButtonTextProperty
        {
            get { return _privateDisableButtonTextProperty; }
        }
        public string DisableButtonText
        {
            get
            {
                return DisableButtonTextProperty.GetValue();
            }
            set
            {
                DisableButtonTextProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateMembersTitleProperty = new EZData.Property<string>();
        public EZData.Property<string> MembersTitleProperty
        {
            get { return _privateMembersTitleProperty; }
        }
        public string MembersTitle
        {
            get
            {
                return MembersTitleProperty.GetValue();
            }
            set
            {
                MembersTitleProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateMembersCountProperty = new EZData.Property<string>();
        public EZData.Property<string> MembersCountProperty
        {
            get { return _privateMembersCountProperty; }
        }
        public string MembersCount
        {
            get
            {
                return MembersCountProperty.GetValue();
            }
            set
            {
                MembersCountProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateAllianceIsFullProperty = new EZData.Property<string>();
        public EZData.Property<string> AllianceIsFullProperty
        {
            get { return _privateAllianceIsFullProperty; }
        }
        public string AllianceIsFull
        {
            get
            {
                return AllianceIsFullProperty.GetValue();
            }
            set
            {
                AllianceIsFullProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateInfoButtonTextProperty = new EZData.Property<string>();
        public EZData.Property<string> InfoButtonTextProperty
        {
            get { return _privateInfoButtonTextProperty; }
        }
        public string InfoButtonText
        {
            get
            {
                return InfoButtonTextProperty.GetValue();
            }
            set
            {
                InfoButtonTextProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateSendMemberRequestTextProperty = new EZData.Property<string>();
        public EZData.Property<string> SendMemberRequestTextProperty
        {
            get { return _privateSendMemberRequestTextProperty; }
        }
        public string SendMemberRequestText
        {
            get
            {
                return SendMemberRequestTextProperty.GetValue();
            }
            set
            {
                SendMemberRequestTextProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<string> _privateEnterAllianceTextProperty = new EZData.Property<string>();
        public EZData.Property<string> EnterAllianceTextProperty
        {
            get { return _privateEnterAllianceTextProperty; }
        }
        public string EnterAllianceText
        {
            get
            {
                return EnterAllianceTextProperty.GetValue();
            }
            set
            {
                EnterAllianceTextProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Cleared by BlockSendRequest. For closed alliances with room, UpdateButtons also clears
        /// it when the user already has an alliance or fails the kingdom comparison.
        /// </summary>
        private readonly EZData.Property<bool> _privateSendRequestIsEnabledProperty = new EZData.Property<bool>();
        public EZData.Property<bool> SendRequestIsEnabledProperty
        {
            get { return _privateSendRequestIsEnabledProperty; }
        }
        public bool SendRequestIsEnabled
        {
            get
            {
                return SendRequestIsEnabledProperty.GetValue();
            }
            set
            {
                SendRequestIsEnabledProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<bool> _privateSimpleInfoButtonIsVisibleProperty = new EZData.Property<bool>();
        public EZData.Property<bool> SimpleInfoButtonIsVisibleProperty
        {
            get { return _privateSimpleInfoButtonIsVisibleProperty; }
        }
        public bool SimpleInfoButtonIsVisible
        {
            get
            {
                return SimpleInfoButtonIsVisibleProperty.GetValue();
            }
            set
            {
                SimpleInfoButtonIsVisibleProperty.SetValue(value);
            }
        }

        private readonly EZData.Property<bool> _privateEnterAllianceEnableProperty = new EZData.Property<bool>();
        public EZData.Property<bool> EnterAllianceEnableProperty
        {
            get { return _privateEnterAllianceEnableProperty; }
        }
        public bool EnterAllianceEnable
        {
            get
            {
                return EnterAllianceEnableProperty.GetValue();
            }
            set
            {
                EnterAllianceEnableProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Set only through SetInfoButtonPosition, which picks one of two fixed offsets.
        /// </summary>
        private readonly EZData.Property<Vector3> _privateInfoBtnPositionProperty = new EZData.Property<Vector3>();
        public EZData.Property<Vector3> InfoBtnPositionProperty
        {
            get { return _privateInfoBtnPositionProperty; }
        }
        public Vector3 InfoBtnPosition
        {
            get
            {
                return InfoBtnPositionProperty.GetValue();
            }
            set
            {
                InfoBtnPositionProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Toggled by PressStart and PressEnd, so it is true only between a press start and its
        /// end.
        /// </summary>
        private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();
        public EZData.Property<bool> ClickEffectEnableProperty
        {
            get { return _privateClickEffectEnableProperty; }
        }
        public bool ClickEffectEnable
        {
            get
            {
                return ClickEffectEnableProperty.GetValue();
            }
            set
            {
                ClickEffectEnableProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Builds no UI here; both fields are read later, when CreateControls and the click
        /// handlers run.
        /// </summary>
        public AllianceSearchItemControl(AllianceData allianceData, bool alreadySendRequest) : base("AlliancePanel/AllianceSearchItemControl")
        {
            _allianceData = allianceData;
            _alreadySendRequest = alreadySendRequest;
        }

        /// <summary>
        /// The handler is removed before it is added, which keeps a single subscription even after
        /// repeated clicks, so one reply opens one panel. The reply arrives through AllianceInfo,
        /// and EnemyAllianceInfoHandler ignores data for other alliances.
        /// </summary>
        public void InfoBtnClick()
        {
            CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
            CoreBase.Server.Alliance.AllianceInfo += EnemyAllianceInfoHandler;
            CoreBase.Game.AllianceManager.GetAllianceInfo(_allianceData.Id);
        }

        /// <summary>
        /// Returns at once when a request is already marked as sent. The row is blocked before the
        /// server call, so a second click is ignored and the buttons update without waiting for any
        /// reply.
        /// </summary>
        public void SendMemberRequestClick()
        {
            if (_alreadySendRequest)
                return;
            BlockSendRequest(true);
            // The message sent with the request is a fixed localized system message, not text
            // typed by the user.
            CoreBase.Server.Alliance.SendRequestToAlliance(_allianceData.Id, (string)Language.Types_Of_System_Messages.Message[13]);
            SoundManager.Instance.PlaySoundByName("send_app_alliance");
        }

        /// <summary>
        /// Sends the same server request as SendMemberRequestClick, but without checking or setting
        /// the sent flag. UpdateButtons decides whether this button is enabled.
        /// </summary>
        public void EnterAllianceClick()
        {
            CoreBase.Server.Alliance.SendRequestToAlliance(_allianceData.Id, (string)Language.Types_Of_System_Messages.Message[13]);
        }

        /// <summary>
        /// PressStart and PressEnd work as a pair to drive the click highlight through
        /// ClickEffectEnable.
        /// </summary>
        public void PressStart()
        {
            ClickEffectEnable = true;
        }

        public void PressEnd()
        {
            ClickEffectEnable = false;
        }

        /// <summary>
        /// Read-only view of the sent flag for code that owns the row, such as a container that
        /// recreates it.
        /// </summary>
        public bool SendRequestIsBlocked { get { return _alreadySendRequest; } }

        /// <summary>
        /// Stores the flag, copies its inverse into SendRequestIsEnabled, then reruns
        /// UpdateButtons. For a closed alliance with room, UpdateButtons may clear
        /// SendRequestIsEnabled again even after this sets it true.
        /// </summary>
        public void BlockSendRequest(bool block)
        {
            _alreadySendRequest = block;
            SendRequestIsEnabled = !_alreadySendRequest;
            UpdateButtons();           
        }

        /// <summary>
        /// Detaches the AllianceInfo handler so a reply arriving after the row is gone does not
        /// open a panel for it.
        /// </summary>
        public override void Clean()
        {
            base.Clean();
            CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            // A non-empty tag is prefixed in brackets: tag ABC and name Wolves give [ABC] Wolves.
            // With an empty tag only the name is shown. Tag must not be null, because its Length
            // is read.
            Name = _allianceData.Tag.Length > 0 ? "[" + _allianceData.Tag + "] " + _allianceData.Name : _allianceData.Name;            
            InfoButtonText = Language.Common.Information;
            SendMemberRequestText = Language.Common.SendRequest;
            EnterAllianceText = Language.Common.JoinClan;
            // UpdateButtons reads the current user's alliance and current city, so both must be
            // loaded before the row is built.
            UpdateButtons();
            AllianceType = Language.Alliance_PlayerNotIn_Dialog.Type;
            AlliancePower = Language.Alliance_PlayerNotIn_Dialog.Power;
            AllianceLanguage = Language.Alliance_PlayerNotIn_Dialog.Tongue;
            AllianceTypeText = GetAllianceType();
            AlliancePowerCount = Helper.FormatNumberWithSeparator(_allianceData.Power);
            AllianceLanguageText = LanguageInitializer.getLanguageName(_allianceData.Language);
            MembersTitle = Language.Alliance_PlayerNotIn_Dialog.Participants;
            LanguageIcon = LanguageInitializer.getLanguageIcons(_allianceData.Language);
            SetMembersCount();
            LoadGerb();
            Update();
        }

        /// <summary>
        /// True picks the offset with y -10 and false the one with y 3. UpdateButtons passes true
        /// when a request was already sent or, for an alliance with room, when joining is not
        /// allowed.
        /// </summary>
        protected virtual void SetInfoButtonPosition(bool isCentered)
        {
            InfoBtnPosition = isCentered ? new Vector3(7, -10, 0) : new Vector3(7, 3, 0);
        }

        /// <summary>
        /// Wraps the localized opened or closed word in a bracketed color tag closed by [-]. Each
        /// status has its own tag, and SetMembersCount reuses the same two tags.
        /// </summary>
        protected virtual string GetAllianceType()
        {
            return _allianceData.AllianceStatus == AllianceStatusType.Opened ? "[" + "482206" + "]" + Language.AnotherAlliance_Information_Dialog.Opened + "[-]" : "[" + "8D0802" + "]" + Language.Alliance_PlayerNotIn_Dialog.Closed + "[-]";
        }

        /// <summary>
        /// Builds the text in two steps: first the opening tag, then count/max and the closing [-].
        /// For example, 30 of 30 gets the closed-status tag followed by 30/30, while 12 of 30 gets
        /// the opened-status tag and 12/30. Only exact equality counts as full.
        /// </summary>
        protected virtual void SetMembersCount()
        {
            MembersCount = _allianceData.MembersCount == _allianceData.MaxMembers ? "[" + "8D0802" + "]" : "[" + "482206" + "]";
            MembersCount += _allianceData.MembersCount + "/" + _allianceData.MaxMembers + "[-]";
        }

        /// <summary>
        /// Recomputes which actions the row offers from the user's state and the alliance snapshot.
        /// Joining starts enabled only when the user has no alliance, and the kingdom checks below
        /// can only turn it off.
        /// </summary>
        private void UpdateButtons()
        {
            EnterAllianceEnable = CoreBase.Game.User.Alliance == null;
            // Because && binds tighter than ||, the test reads as two alternatives. Either the
            // user has a phantom city whose Z differs from the leader's, or the leader's Z differs
            // from the user's KingdomId. The second part alone disables joining, even when the
            // user has no phantom city. When the leader has no phantom city, the leader's
            // Location.KingdomId is compared in the same two ways.
            if (_allianceData.Leader.CityPhantom != null)
            {
                if (CoreBase.Game.User.CurrentCity.CityPhantom != null && _allianceData.Leader.CityPhantom.Point.Z != CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z || _allianceData.Leader.CityPhantom.Point.Z != CoreBase.Game.User.CurrentCity.KingdomId)
                    EnterAllianceEnable = false;
            }
            else if (CoreBase.Game.User.CurrentCity.CityPhantom != null && _allianceData.Leader.Location.KingdomId != CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z || _allianceData.Leader.Location.KingdomId != CoreBase.Game.User.CurrentCity.KingdomId)
                EnterAllianceEnable = false;

            // Full alliance: region 0 if a request was already sent, otherwise 3. The disabled
            // button's text follows the status: an opened full alliance reads JoinClan, a closed
            // one SendRequest.
            if (_allianceData.MembersCount == _allianceData.MaxMembers)
            {
                AdditionalRegion = _alreadySendRequest ? 0 : 3;
                DisableButtonText = _allianceData.AllianceStatus == AllianceStatusType.Opened ? Language.Common.JoinClan : Language.Common.SendRequest;
                SetInfoButtonPosition(_alreadySendRequest);
            }

            else
            {
                // Alliance with room: opened takes region 1, closed takes region 2.
                AdditionalRegion = _allianceData.AllianceStatus == AllianceStatusType.Opened ? 1 : 2;
                if (AdditionalRegion == 2)
                {
                    // The request button is reevaluated only for closed alliances. It starts as
                    // the inverse of the sent flag. It is then turned off if the user already
                    // belongs to an alliance or fails the same kingdom comparison used for
                    // joining.
                    SendRequestIsEnabled = !_alreadySendRequest;
                    if (!_alreadySendRequest && CoreBase.Game.User.Alliance != null)
                        SendRequestIsEnabled = false;
                    if (_allianceData.Leader.CityPhantom != null)
                    {
                        if (CoreBase.Game.User.CurrentCity.CityPhantom != null && _allianceData.Leader.CityPhantom.Point.Z != CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z || _allianceData.Leader.CityPhantom.Point.Z != CoreBase.Game.User.CurrentCity.KingdomId)
                            SendRequestIsEnabled = false;
                    }
                    else if (CoreBase.Game.User.CurrentCity.CityPhantom != null && _allianceData.Leader.Location.KingdomId != CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z || _allianceData.Leader.Location.KingdomId != CoreBase.Game.User.CurrentCity.KingdomId)
                        SendRequestIsEnabled = false;
                }

                // Example: an opened alliance with room, a user with no alliance in the same
                // kingdom, and no request sent. This gives region 1, EnterAllianceEnable true and
                // the uncentered info button.
                SetInfoButtonPosition(_alreadySendRequest || !EnterAllianceEnable);
                // For an opened alliance, a sent request turns joining off. This runs after the
                // info button position is chosen, so it does not change that position.
                if (AdditionalRegion == 1 && _alreadySendRequest)
                    EnterAllianceEnable = false;
            }

            // The simple info button is made visible in every branch.
            SimpleInfoButtonIsVisible = true;
        }

        /// <summary>
        /// Passes the snapshot's crest data to the base class's InitCrest.
        /// </summary>
        private void LoadGerb()
        {
            InitCrest(_allianceData.Gerb);
        }

        /// <summary>
        /// Replies for other alliances are skipped, and the subscription stays until the requested
        /// one arrives. On a match the handler detaches itself first, so later replies for the same
        /// alliance do not open the panel again. It then hands both the id and the full data to
        /// EnemyAlliancePanel.
        /// </summary>
        private void EnemyAllianceInfoHandler(AllianceData alliance)
        {
            if (alliance.Id != _allianceData.Id)
                return;
            CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
            var data = new PanelData();
            data.Set("allianceId", alliance.Id);
            data.Set("alliance", alliance);
            PanelManager.Instance.OpenPanel(typeof(EnemyAlliancePanel), data, -1f);
            SoundManager.Instance.PlaySoundByName("alliance");
        }
    }
