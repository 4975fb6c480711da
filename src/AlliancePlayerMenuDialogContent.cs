/*
 * Shows one alliance member's name, avatar and action buttons, built from the "allianceMemberData"
 * entry of the panel data. CreateControls reads the member, adds a warning block when the member
 * is in another kingdom, builds the buttons and labels, and subscribes to alliance manager and
 * server events; Clean removes every one of those subscriptions. A role change for this member or
 * any alliance change recomputes whether the rank control shows. Removal of the member closes the
 * panel, and removal of the alliance steps back. Changing rank, expelling and viewing the profile
 * are handed to other panels opened through PanelManager.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class AlliancePlayerMenuDialogContent : ControlWithAvatar
{
    #region Константы и переменные

    /// <summary>
    /// The member this menu is for, read from panel data in CreateControls.
    /// AllianceMemberChangedHandler replaces it when an event reports a new role for the same user.
    /// It stays null if the panel data lacks it, and CreateControls then stops early.
    /// </summary>
    private AllianceMemberData _allianceMemberData;
    /// <summary>
    /// Role last seen for the member. AllianceMemberChangedHandler compares incoming roles against
    /// it, so repeated events carrying the same role do not rebuild anything.
    /// </summary>
    private AllianceMemberRoleType _oldRole;

    #endregion

    #region Свойства

    #region UserName

    private readonly Property<string> _privateUserNameProperty = new Property<string>();
    public Property<string> UserNameProperty { get { return _privateUserNameProperty; } }
    public string UserName { get { return UserNameProperty.GetValue(); } set { UserNameProperty.SetValue(value); } }

    #endregion

    #region RangControlText

    private readonly Property<string> _privateRangControlTextProperty = new Property<string>();
    public Property<string> RangControlTextProperty { get { return _privateRangControlTextProperty; } }
    public string RangControlText { get { return RangControlTextProperty.GetValue(); } set { RangControlTextProperty.SetValue(value); } }

    #endregion

    #region RangControlVisible

    /// <summary>
    /// Set only by UpdateButtons; SetControlsPosition reads it to place the name label.
    /// </summary>
    private readonly Property<bool> _privateRangControlVisibleProperty = new Property<bool>();
    public Property<bool> RangControlVisibleProperty { get { return _privateRangControlVisibleProperty; } }
    public bool RangControlVisible { get { return RangControlVisibleProperty.GetValue(); } set { RangControlVisibleProperty.SetValue(value); } }

    #endregion

    #region CloseButtonText

    private readonly Property<string> _privateCloseButtonTextProperty = new Property<string>();
    public Property<string> CloseButtonTextProperty { get { return _privateCloseButtonTextProperty; } }
    public string CloseButtonText { get { return CloseButtonTextProperty.GetValue(); } set { CloseButtonTextProperty.SetValue(value); } }

    #endregion

    #region RemoveButtonText

    private readonly Property<string> _privateRemoveButtonTextProperty = new Property<string>();
    public Property<string> RemoveButtonTextProperty { get { return _privateRemoveButtonTextProperty; } }
    public string RemoveButtonText { get { return RemoveButtonTextProperty.GetValue(); } set { RemoveButtonTextProperty.SetValue(value); } }

    #endregion

    #region ClickEffectEnable

    /// <summary>
    /// True only while a press is held, between PressStart and PressEnd.
    /// </summary>
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    public Property<bool> ClickEffectEnableProperty { get { return _privateClickEffectEnableProperty; } }
    public bool ClickEffectEnable { get { return ClickEffectEnableProperty.GetValue(); } set { ClickEffectEnableProperty.SetValue(value); } }

    #endregion

    #region UserNamePosition

    private readonly Property<Vector3> _privateUserNamePositionProperty = new Property<Vector3>();
    public Property<Vector3> UserNamePositionProperty { get { return _privateUserNamePositionProperty; } }
    public Vector3 UserNamePosition { get { return UserNamePositionProperty.GetValue(); } set { UserNamePositionProperty.SetValue(value); } }

    #endregion

    #region IconPosition

    private readonly Property<Vector3> _privateIconPositionProperty = new Property<Vector3>();
    public Property<Vector3> IconPositionProperty { get { return _privateIconPositionProperty; } }
    public Vector3 IconPosition { get { return IconPositionProperty.GetValue(); } set { IconPositionProperty.SetValue(value); } }

    #endregion

    #endregion

    #region Конструкторы

    public AlliancePlayerMenuDialogContent()
        : base("AlliancePanel/AlliancePlayerMenuDialogContent")
    {
    }

    #endregion

    #region Публичные методы

    /// <summary>
    /// Passes the same member under "allianceMemberData", the key AllianceRoleChangeDialogContent
    /// reads to build its role list.
    /// </summary>
    public void RangControlClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base");

        var rangDialog = new PanelData();
        rangDialog.Set("caption", Language.Alliance_PlayerIn_PlayerMenu_Screen.Win_Name);
        rangDialog.Set("allianceMemberData", _allianceMemberData);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceRoleChangeDialog>(), rangDialog);
    }

    public void RemoveButtonClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        var expelUserDialog = new PanelData();
        // Same key as the rank dialog, so the expel dialog receives this member unchanged.
        expelUserDialog.Set("allianceMemberData", _allianceMemberData);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceExpelUserDialog>(), expelUserDialog);
    }

    public void CloseButtonClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        PanelManager.Back();
    }

    #region UserInfo

    /// <summary>
    /// Does nothing without a member or user. Removing the handler before adding it keeps a single
    /// subscription after repeated clicks. UserStatisticReceivedHandler drops the subscription
    /// again when the first statistic arrives.
    /// </summary>
    public void ViewUserInfo()
    {
        if (_allianceMemberData == null || _allianceMemberData.User == null) return;

        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
        CoreBase.Game.EnemyManager.StatisticReceived += UserStatisticReceivedHandler;
        CoreBase.Game.EnemyManager.RequestStatistic(_allianceMemberData.User.Id);
    }

    #endregion

    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    #endregion

    #region Переопределенные методы

    /// <summary>
    /// Child controls are placed under the prefab's "ButtonsPanel" child.
    /// </summary>
    public override Transform ContentTransform
    {
        get { return Instance.transform.Find("ButtonsPanel"); }
    }

    /// <summary>
    /// Removes every handler added by CreateControls or ViewUserInfo, so none fires for a closed
    /// menu. Removing a handler that was never added does nothing, so this is correct even when
    /// CreateControls returned early.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.AllianceManager.AllianceMemberChanged -= AllianceMemberChangedHandler;
        CoreBase.Game.AllianceManager.AllianceMemberRemoved -= AllianceMemberRemovedHandler;
        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
        CoreBase.Server.Alliance.AllianceRemoved -= AllianceRemovedHandler;
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChanged;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Null here makes the next check skip all setup.
        _allianceMemberData = Data.Get<AllianceMemberData>("allianceMemberData");
        
        if (_allianceMemberData == null) return;
        
        UserName = DataHelper.GetUserName(_allianceMemberData.User);
        
        InitAvatar(_allianceMemberData.User.Photo);

        // Location.Point.Z serves both as the kingdom id compared with the player's city and as
        // the key into KingdomsById. Example: the player's city is in kingdom 3 and the member
        // stands at Z = 5, so an info block naming kingdom 5 is added, followed by an 8-unit
        // spacer.
        if (_allianceMemberData.User.Location != null && CoreBase.Game.User.CurrentCity.KingdomId != _allianceMemberData.User.Location.Point.Z)
        {
            AddChild(new AlliancePlayerMenuDialogInfoBlock(string.Format(Language.KingdomsWar.JarlInAnotherKingdomYouCannotSendReinforcements,
                CoreBase.Game.KingdomManager.KingdomsById[_allianceMemberData.User.Location.Point.Z].Name)));
            AddChild(new VBorderSpacingControl(8));
        }

        // UpdateButtons decides RangControlVisible before the labels and positions are set below.
        UpdateButtons();
        AddButtons();

        RangControlText = Language.Common.ChangePosition;
        RemoveButtonText = Language.Common.ExpelFromClan;
        CloseButtonText = Language.Common.Close;

        // Seeds the role used by AllianceMemberChangedHandler to detect real changes.
        _oldRole = _allianceMemberData.Role;

        SetControlsPosition();

        // Each subscription here has a matching removal in Clean.
        CoreBase.Game.AllianceManager.AllianceMemberChanged += AllianceMemberChangedHandler;
        CoreBase.Game.AllianceManager.AllianceMemberRemoved += AllianceMemberRemovedHandler;
        CoreBase.Server.Alliance.AllianceRemoved += AllianceRemovedHandler;
        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChanged;
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();

        // Closes the panel when the player has no alliance at all.
        if (CoreBase.Game.User.Alliance == null) PanelManager.Close(ParentPanel);
        bool isUserExist = false;
        // Scans the current member list by user id. If this member is not found, for example after
        // being expelled elsewhere, the panel closes.
        foreach (var member in CoreBase.Game.User.AllianceMembers.List)
        {
            if (member.User.Id == _allianceMemberData.User.Id) isUserExist = true; ;
        }
        if (!isUserExist) PanelManager.Close(ParentPanel);
    }
    #endregion

    #region Методы

    #region SetControlsPosition

    /// <summary>
    /// The name sits at y = -40 when the rank control is shown and at y = -75 when it is hidden.
    /// The method is virtual so a subclass can lay things out differently.
    /// </summary>
    protected virtual void SetControlsPosition()
    {
        UserNamePosition = RangControlVisible ? new Vector3(185, -40) : new Vector3(185, -75);
    }

    #endregion

    /// <summary>
    /// Builds four buttons in a centered horizontal layout. When the menu was opened from chat
    /// ("fromChat" true), the order is CopyName, SendMessage, SendResources, SendReinforcement.
    /// Otherwise it is SendMessage, SendResources, SendReinforcement, SendGift. Each button gets
    /// its id as an int and the member.
    /// </summary>
    private void AddButtons() 
    {
        var layout = new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl");
        AddChild(layout);

        var isChat = Data.Get<bool>("fromChat");

        var buttons = new System.Collections.Generic.List<AlliancePlayerMenuButton.ButtonsIds>();
        
        if (isChat) buttons.Add(AlliancePlayerMenuButton.ButtonsIds.CopyName);

        buttons.Add(AlliancePlayerMenuButton.ButtonsIds.SendMessage);
        buttons.Add(AlliancePlayerMenuButton.ButtonsIds.SendResources);
        buttons.Add(AlliancePlayerMenuButton.ButtonsIds.SendReinforcement);
        if (!isChat) buttons.Add(AlliancePlayerMenuButton.ButtonsIds.SendGift);
            
        foreach (var buttonId in buttons)
        {
            var button = new AlliancePlayerMenuButton((int)buttonId, _allianceMemberData);
            layout.AddChild(button); 
        }
    }

    private void UpdateButtons()
    {
        // True when the current user is Jarl. It is also true when the current user is Gatekeeper
        // and the target is neither Jarl nor Gatekeeper. Examples: a Gatekeeper viewing a Huntsman
        // gets true; a Gatekeeper viewing another Gatekeeper gets false; a Jarl viewing anyone
        // gets true.
        RangControlVisible = CoreBase.Game.User.AllianceRole == AllianceMemberRoleType.Jarl ||
                               ((CoreBase.Game.User.AllianceRole == AllianceMemberRoleType.Gatekeeper ||
                                 CoreBase.Game.User.AllianceRole == AllianceMemberRoleType.Jarl) &&
                                _allianceMemberData.Role != AllianceMemberRoleType.Jarl &&
                                _allianceMemberData.Role != AllianceMemberRoleType.Gatekeeper);

        SetControlsPosition();
    }

    private void AllianceMemberChangedHandler(AllianceMemberEventData data)
    {
        // Only events carrying exactly one member that matches this user are handled. A batch of
        // two is ignored even if it contains this user.
        if (data.List.Count != 1 || data.List[0].User.Id != _allianceMemberData.User.Id) return;

        // A repeated event with the same role is ignored.
        if (_oldRole == data.List[0].Role) return;

        _allianceMemberData = data.List[0];

        _oldRole = _allianceMemberData.Role;

        UpdateButtons();
    }

    private void AllianceMemberRemovedHandler(UserData userData)
    {
        if (_allianceMemberData.User.Id == userData.Id) PanelManager.Close(ParentPanel);
    }

    /// <summary>
    /// One-shot: it unsubscribes before opening the panel, so later statistics from other requests
    /// do not open more EnemyPlayerPanels.
    /// </summary>
    private void UserStatisticReceivedHandler(UserStatistic user)
    {
        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;

        var data = new PanelData();
        data.Set("user", user);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data);
    }

    /// <summary>
    /// Unsubscribes itself before stepping back, so the handler runs only once.
    /// </summary>
    private void AllianceRemovedHandler()
    {
        CoreBase.Server.Alliance.AllianceRemoved -= AllianceRemovedHandler;
        PanelManager.Back();
    }

    /// <summary>
    /// Every update type recomputes the rank control, because the current user's own role feeds
    /// into it.
    /// </summary>
    void AllianceChanged(UpdateTypes v)
    {
        UpdateButtons();
    }
    #endregion
}
