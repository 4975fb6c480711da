/*
 * Shows one alliance member as a row with name, power, online flag and avatar. The action button
 * opens the player menu dialog for that member. Tapping the row requests the member's statistics
 * and opens the enemy player panel when they arrive. A static field shared by all rows makes sure
 * only the most recently tapped row waits for a statistics reply. Rows for allied members outside
 * the viewer's kingdom are dimmed.
 */
using System;
using UnityEngine;
using EZData;
using Data;
using Braredex.Vikings.Server.API;

public class AllianceMemberInfoControl : ControlWithAvatar
{
    #region Private fields

    AllianceMemberData _allianceMemberData;

    /// <summary>
    /// Shared by all instances. It holds the row whose handler is currently subscribed to
    /// StatisticReceived, so a new tap can detach the previous one.
    /// </summary>
    private static AllianceMemberInfoControl _pendingStatisticControl;

    #endregion

    #region Private properties

    private readonly Property<string> _privateNameProperty = new Property<string>();
    private readonly Property<string> _privatePowerProperty = new Property<string>();
    private readonly Property<string> _privatePowerValueProperty = new Property<string>();
    private readonly Property<bool> _privateCanControlProperty = new Property<bool>();
    private readonly Property<string> _privateControlTextProperty = new Property<string>();
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    private readonly Property<bool> _privateIsOnlineProperty = new Property<bool>();
    private readonly Property<bool> _privateOnlineStatusEnabledProperty = new Property<bool>();

    /// <summary>
    /// When false, UpdateInfo forces CanControl off even for other players' rows.
    /// </summary>
    private readonly bool _forceCanControl;

    #endregion

    #region Public properties

    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    public Property<string> PowerProperty { get { return _privatePowerProperty; } }
    public string Power { get { return PowerProperty.GetValue(); } set { PowerProperty.SetValue(value); } }

    public Property<string> PowerValueProperty { get { return _privatePowerValueProperty; } }
    public string PowerValue { get { return PowerValueProperty.GetValue(); } set { PowerValueProperty.SetValue(value); } }

    public Property<bool> CanControlProperty { get { return _privateCanControlProperty; } }
    public bool CanControl { get { return CanControlProperty.GetValue(); } set { CanControlProperty.SetValue(value); } }

    public Property<string> ControlTextProperty { get { return _privateControlTextProperty; } }
    public string ControlText { get { return ControlTextProperty.GetValue(); } set { ControlTextProperty.SetValue(value); } }

    public Property<bool> ClickEffectEnableProperty { get { return _privateClickEffectEnableProperty; } }
    public bool ClickEffectEnable { get { return ClickEffectEnableProperty.GetValue(); } set { ClickEffectEnableProperty.SetValue(value); } }
    
    public Property<bool> IsOnlineProperty { get { return _privateIsOnlineProperty; } }
    public bool IsOnline { get { return IsOnlineProperty.GetValue(); } set { IsOnlineProperty.SetValue(value); } }

    public Property<bool> OnlineStatusEnabledProperty { get { return _privateOnlineStatusEnabledProperty; } }
    public bool OnlineStatusEnabled { get { return OnlineStatusEnabledProperty.GetValue(); } set { OnlineStatusEnabledProperty.SetValue(value); } }
    #endregion

    #region Constructor

    public AllianceMemberInfoControl(AllianceMemberData allianceMemberData, bool isEnemyAlliance, bool forceCanControl = true)
        : base(isEnemyAlliance ? "AlliancePanel/EnemyAllianceMemberInfoControl" : "AlliancePanel/AllianceMemberInfoControl")
    {
        _allianceMemberData = allianceMemberData;
        _forceCanControl = forceCanControl;
    }

    #endregion

    #region Click methods

    /// <summary>
    /// Passes the caption and member under the keys the player menu dialog reads, for example
    /// "caption" for its title bar.
    /// </summary>
    public void ControlClick()
    {
        SoundManager.Instance.PlaySoundByName("open_clan_member_menu", false, string.Empty);
        PanelData panelData = new PanelData();
        panelData.Set("caption", Language.Alliance_PlayerIn_PlayerMenu_Screen.Win_Name);
        panelData.Set("allianceMemberData", _allianceMemberData);
        PanelManager.Instance.OpenPanel(typeof(AlliancePlayerMenuDialog), panelData, -1f);
    }

    public void Click()
    {
        if (_allianceMemberData == null || _allianceMemberData.User == null) return;

        // Detaches the previous waiting row first, so a reply only opens a panel for the last row
        // tapped.
        if (_pendingStatisticControl != null)
            CoreBase.Game.EnemyManager.StatisticReceived -= _pendingStatisticControl.UserStatisticReceivedHandler;
        _pendingStatisticControl = this;
        CoreBase.Game.EnemyManager.StatisticReceived += UserStatisticReceivedHandler;
        CoreBase.Game.EnemyManager.RequestStatistic(_allianceMemberData.User.Id);
    }

    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Returns 0 when no member data is set.
    /// </summary>
    public int MemberId
    {
        get { return _allianceMemberData != null ? _allianceMemberData.User.Id : 0; }

    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
        // Clears the shared pointer only if it still refers to this row, so cleaning an old row
        // does not detach a newer one.
        if (_pendingStatisticControl == this) _pendingStatisticControl = null;
    }

    public void Enable()
    {
        Instance.SetActive(true);
    }

    public void Disable()
    {
        Instance.SetActive(false);
    }

    /// <summary>
    /// Replaces the shown member and refreshes all bound values. A null argument only stores null
    /// and leaves the previous texts as they were.
    /// </summary>
    public void UpdateInfo(AllianceMemberData data)
    {
        _allianceMemberData = data;
        if (_allianceMemberData == null)
        {
            return;
        }

        IsOnline = _allianceMemberData.IsOnline;

        // The viewer's own row never gets the action button.
        CanControl = _allianceMemberData.User.Id != CoreBase.Game.User.Id;

        // For another member of the viewer's alliance, the name and power widgets get alpha 0.5
        // when that member has no location or a different kingdom. For example, a viewer city in
        // kingdom 5 and a member at Z 7 gives 0.5, and 1 otherwise.
        if (CoreBase.Game.User.Alliance != null && CoreBase.Game.User.Id != _allianceMemberData.User.Id 
            && _allianceMemberData.User.Alliance.Id == CoreBase.Game.User.Alliance.Id)
        {
            UIWidget nameUIWidget = Instance.transform.Find("Name").GetComponent<UIWidget>();
            UIWidget powerUIWidget = Instance.transform.Find("Power").GetComponent<UIWidget>();
            UIWidget powerValueUIWidget = Instance.transform.Find("PowerValue").GetComponent<UIWidget>();
            nameUIWidget.alpha = powerUIWidget.alpha = powerValueUIWidget.alpha = (_allianceMemberData.User.Location == null || CoreBase.Game.User.CurrentCity.KingdomId != _allianceMemberData.User.Location.Point.Z ? 0.5f : 1f);
        }


        if (!_forceCanControl)
        {
            CanControl = false;
        }

        // The own row reads the live power of the current user. Other rows use the PowerTotal sent
        // with the member data.
        double power = _allianceMemberData.User.Id == CoreBase.Game.User.Id ? CoreBase.Game.User.Power : _allianceMemberData.User.PowerTotal;

        Name = DataHelper.GetUserName(_allianceMemberData.User);
        Power = Language.AnotherAlliance_Information_Dialog.Power;
        PowerValue = Helper.FormatNumberWithSeparator(power, 0 );
        ControlText = Language.Common.Action;
        InitAvatar(_allianceMemberData.User.Photo);
    }

    #endregion

    #region Protected methods

    protected override void CreateControls()
    {
        base.CreateControls();
        // Recruits do not see other members' online status.
        OnlineStatusEnabled = CoreBase.Game.User.AllianceRole != AllianceMemberRoleType.Recruit;
        UpdateInfo(_allianceMemberData);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Ignores replies for other users. On a match it unsubscribes before opening the panel, so one
    /// request opens at most one panel.
    /// </summary>
    private void UserStatisticReceivedHandler(UserStatistic user)
    {
        if (user == null || user.User.Id != _allianceMemberData.User.Id) return;
        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
        if (_pendingStatisticControl == this) _pendingStatisticControl = null;
        PanelData panelData = new PanelData();
        panelData.Set("user", user);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), panelData, -1f);
    }

    #endregion
}
