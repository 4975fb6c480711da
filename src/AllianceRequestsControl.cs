/*
 * Renders one row of the alliance requests list and turns its button clicks into alliance server
 * calls. CreateControls fills every bound display property from the request passed to the
 * constructor. The avatar is loaded only on the first call to SetContentVisible that shows the
 * row's Content child, so photos are requested only for rows that have actually been shown.
 * ShowInfoClick subscribes to the enemy manager's statistic event and then asks for the user's
 * statistics. The handler unsubscribes itself and opens the enemy player panel. Clean also drops
 * that subscription, in case the row is torn down before a reply arrives.
 */
using System;
using EZData;
using UnityEngine;

public class AllianceRequestsControl : ControlWithAvatar
{
    /// <summary>
    /// Request shown by this row. Its Key identifies the request in every server call, and its User
    /// supplies the name, power, location and photo shown.
    /// </summary>
    private readonly Data.AllianceRequestData _request;
    /// <summary>
    /// Cached "Content" child of the view instance. It is looked up on demand in SetContentVisible,
    /// because the instance may not exist when the row is constructed.
    /// </summary>
    private Transform _content;

    /// <summary>
    /// Backing stores for the view bindings. Each one is exposed below both as a Property, which
    /// the view binds to, and as a plain get/set wrapper.
    /// </summary>
    readonly Property<string> _privateNameProperty = new Property<string>();
    readonly Property<string> _privatePowerInfoTextProperty = new Property<string>();
    readonly Property<string> _privatePowerInfoValueProperty = new Property<string>();
    readonly Property<string> _privatePositionInfoTextProperty = new Property<string>();
    readonly Property<string> _privatePositionInfoValueProperty = new Property<string>();
    readonly Property<string> _privateDateInfoTextProperty = new Property<string>();
    readonly Property<string> _privateDateInfoValueProperty = new Property<string>();
    /// <summary>
    /// Set in CreateControls to true only for requests of type ReceivedAllianceInvite.
    /// </summary>
    readonly Property<bool> _privateIsIncomingProperty = new Property<bool>();
    readonly Property<string> _privateAcceptButtonTextProperty = new Property<string>();
    readonly Property<string> _privateRejectRequestButtonTextProperty = new Property<string>();
    readonly Property<string> _privateRejectInvitationButtonTextProperty = new Property<string>();
    /// <summary>
    /// Turned on by PressStart and off by PressEnd to show a press highlight while the row is held.
    /// </summary>
    readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();

    public AllianceRequestsControl(Data.AllianceRequestData request)
        : base("AlliancePanel/AllianceRequestsControl")
    {
        _request = request;
    }

    public Property<string> NameProperty
    {
        get { return _privateNameProperty; }
    }

    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }

    public Property<string> PowerInfoTextProperty
    {
        get { return _privatePowerInfoTextProperty; }
    }

    public string PowerInfoText
    {
        get { return PowerInfoTextProperty.GetValue(); }
        set { PowerInfoTextProperty.SetValue(value); }
    }

    public Property<string> PowerInfoValueProperty
    {
        get { return _privatePowerInfoValueProperty; }
    }

    public string PowerInfoValue
    {
        get { return PowerInfoValueProperty.GetValue(); }
        set { PowerInfoValueProperty.SetValue(value); }
    }

    public Property<string> PositionInfoTextProperty
    {
        get { return _privatePositionInfoTextProperty; }
    }

    public string PositionInfoText
    {
        get { return PositionInfoTextProperty.GetValue(); }
        set { PositionInfoTextProperty.SetValue(value); }
    }

    public Property<string> PositionInfoValueProperty
    {
        get { return _privatePositionInfoValueProperty; }
    }

    public string PositionInfoValue
    {
        get { return PositionInfoValueProperty.GetValue(); }
        set { PositionInfoValueProperty.SetValue(value); }
    }

    public Property<string> DateInfoTextProperty
    {
        get { return _privateDateInfoTextProperty; }
    }

    public string DateInfoText
    {
        get { return DateInfoTextProperty.GetValue(); }
        set { DateInfoTextProperty.SetValue(value); }
    }

    public Property<string> DateInfoValueProperty
    {
        get { return _privateDateInfoValueProperty; }
    }

    public string DateInfoValue
    {
        get { return DateInfoValueProperty.GetValue(); }
        set { DateInfoValueProperty.SetValue(value); }
    }

    public Property<bool> IsIncomingProperty
    {
        get { return _privateIsIncomingProperty; }
    }

    public bool IsIncoming
    {
        get { return IsIncomingProperty.GetValue(); }
        set { IsIncomingProperty.SetValue(value); }
    }

    public Property<string> AcceptButtonTextProperty
    {
        get { return _privateAcceptButtonTextProperty; }
    }

    public string AcceptButtonText
    {
        get { return AcceptButtonTextProperty.GetValue(); }
        set { AcceptButtonTextProperty.SetValue(value); }
    }

    public Property<string> RejectRequestButtonTextProperty
    {
        get { return _privateRejectRequestButtonTextProperty; }
    }

    public string RejectRequestButtonText
    {
        get { return RejectRequestButtonTextProperty.GetValue(); }
        set { RejectRequestButtonTextProperty.SetValue(value); }
    }

    public Property<string> RejectInvitationButtonTextProperty
    {
        get { return _privateRejectInvitationButtonTextProperty; }
    }

    public string RejectInvitationButtonText
    {
        get { return RejectInvitationButtonTextProperty.GetValue(); }
        set { RejectInvitationButtonTextProperty.SetValue(value); }
    }

    public Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }

    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    #region Common data and methods

    /// <summary>
    /// Sends only the request key. Nothing here removes the row; it stays until it is removed from
    /// outside this class.
    /// </summary>
    public void AcceptButtonClick()
    {
        CoreBase.Server.Alliance.AcceptMemberRequest(_request.Key);
    }

    /// <summary>
    /// Cleared on the first call to SetContentVisible that makes the content visible, so InitAvatar
    /// runs at most once for each row.
    /// </summary>
    private bool _firstTimeContentVisible = true;
    /// <summary>
    /// Asks for confirmation before declining. The Yes callback plays the cancel sound, declines
    /// with an empty second argument, and then closes the dialog with PanelManager.Back. The No
    /// button is wired straight to PanelManager.Back, so it only closes the dialog.
    /// </summary>
    public void RejectRequestButtonClick()
    {
        PanelManager.OpenAlertDialog(Language.Message.Attention,
            string.Format(Language.Message.YouSureYouWantToRejectPlayerApplicationToJoinClan,
                DataHelper.GetUserName(_request.User)), () =>
                {
                    SoundManager.Instance.PlaySoundByName("alliance_invitation_cancel", string.Empty);
                    CoreBase.Server.Alliance.DeclineMemberRequest(_request.Key, String.Empty);
                    PanelManager.Back();
                }, Language.Common.Yes, PanelManager.Back, Language.Common.Noo, false);
    }

    /// <summary>
    /// Cancelling an outgoing invitation takes effect immediately, without the confirmation dialog
    /// used when rejecting a request.
    /// </summary>
    public void RejectInvitationButtonClick()
    {
        SoundManager.Instance.PlaySoundByName("alliance_invitation_cancel", string.Empty);
        CoreBase.Server.Alliance.CancelRequestToUser(_request.Key);
    }

    public void GoToPosition()
    {
        CoreBase.Game.KingdomManager.NavigateToLocation(_request.User.Location.Point, true);
    }

    public void ShowInfoClick()
    {
        // A request with no user has no id to ask statistics for, so the click is ignored.
        if (_request.User == null) return;

        // Removing the handler before adding it keeps exactly one subscription, even if the button
        // is tapped several times before a reply. Otherwise each tap would open another panel.
        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
        CoreBase.Game.EnemyManager.StatisticReceived += UserStatisticReceivedHandler;
        CoreBase.Game.EnemyManager.RequestStatistic(_request.User.Id);
    }

    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    public override void Clean()
    {
        base.Clean();

        // Unsubscribing here stops a late statistic reply from opening a panel on behalf of a row
        // that has already been cleaned.
        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
    }

    public void SetContentVisible(bool visible)
    {
        // Before the view instance exists the call does nothing. _firstTimeContentVisible stays
        // true, so a later call can still load the avatar.
        if (!Instance) return;

        if (!_content)
            _content = Instance.transform.Find("Content");

        if (!_content) return;

        _content.gameObject.SetActive(visible);

        // Only the first call that makes the content visible passes this point. For example, the
        // calls false, true, false, true load the avatar once, on the second call. Calls that hide
        // the row never use up the flag.
        if (!(visible && _firstTimeContentVisible)) return;
        _firstTimeContentVisible = false;
        InitAvatar(_request.User.Photo);
    }

    #endregion

    #region Overridden methods

    protected override void CreateControls()
    {
        base.CreateControls();

        // Incoming means the request was received as an alliance invite. Every other type counts
        // as not incoming.
        IsIncoming = (_request.Type == Braredex.Vikings.Server.API.MessageType.ReceivedAllianceInvite);
        Name = DataHelper.GetUserName(_request.User);

        PowerInfoText = Language.Alliance_PlayerIn_ApplicationsForMembership_Screen.Power;
        PowerInfoValue = Helper.FormatNumberWithSeparator(_request.User.PowerTotal, 0, ",", false);

        PositionInfoText = Language.Alliance_PlayerIn_ApplicationsForMembership_Screen.Coordinates;
        PositionInfoValue = Helper.CoordToUIString(_request.User.Location.Point, true);

        DateInfoText = Language.Alliance_PlayerIn_ApplicationsForMembership_Screen.Sent;
        // Each date part is its own format item, so the colon and slashes stay literal text
        // outside the format specifiers rather than culture separators. The result is time first,
        // then the day/month/year date.
        DateInfoValue = String.Format("{0:HH}:{0:mm}", _request.Date) + " " +
                        String.Format("{0:dd}/{0:MM}/{0:yyyy}", _request.Date);

        AcceptButtonText = Language.Common.AcceptToClan;
        RejectInvitationButtonText = Language.Common.CancelInvitation;
        RejectRequestButtonText = Language.Common.CancelRequest;
    }

    /// <summary>
    /// A one-shot handler: it unsubscribes before opening the panel, so later statistic events are
    /// ignored until ShowInfoClick is pressed again.
    /// </summary>
    void UserStatisticReceivedHandler(Data.UserStatistic user)
    {
        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;

        // The received statistic is passed to the opened panel under the key "user".
        PanelData data = new PanelData();
        data.Set("user", user);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data, -1f);
    }

    #endregion
}
