/*
 * A list row for one alliance request. A request of type AllianceRequestFromUser counts as
 * incoming; any other is treated as one sent to this user. CreateControls fills the crest,
 * alliance name, language, sender and date from the request. The buttons confirm or decline
 * through the server alliance API, open a cancel-confirmation dialog, or request alliance info and
 * open EnemyAlliancePanel when the reply arrives. RequestIsDeclined lets the owner react to a
 * decline. The AllianceInfo subscription is one-shot and is also removed in Clean.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class AllianceRequestItemControl : AllianceItemWithCrest
{

    #region Событие

    /// <summary>
    /// Raised after CancelBtnClick sends the decline, without waiting for the server. It is
    /// null-checked, so subscribing is optional.
    /// </summary>
    public event EmptyHandler RequestIsDeclined;

    #endregion

    #region Константы и переменные

    #region Переменные

    /// <summary>
    /// The request shown by this row; its Key identifies it in every server call.
    /// </summary>
    private readonly AllianceRequestData _requestData;

    #endregion

    #endregion

    #region Свойства

    #region Name

    private readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    #endregion

    #region IsIncoming

    private readonly Property<bool> _privateIsIncomingProperty = new Property<bool>();
    public Property<bool> IsIncomingProperty { get { return _privateIsIncomingProperty; } }
    public bool IsIncoming { get { return IsIncomingProperty.GetValue(); } set { IsIncomingProperty.SetValue(value); } }

    #endregion

    #region LanguageText

    private readonly Property<string> _privateLanguageTextProperty = new Property<string>();
    public Property<string> LanguageTextProperty { get { return _privateLanguageTextProperty; } }
    public string LanguageText { get { return LanguageTextProperty.GetValue(); } set { LanguageTextProperty.SetValue(value); } }

    #endregion

    #region DateText

    private readonly Property<string> _privateDateTextProperty = new Property<string>();
    public Property<string> DateTextProperty { get { return _privateDateTextProperty; } }
    public string DateText { get { return DateTextProperty.GetValue(); } set { DateTextProperty.SetValue(value); } }

    #endregion

    #region SenderText

    private readonly Property<string> _privateSenderTextProperty = new Property<string>();
    public Property<string> SenderTextProperty { get { return _privateSenderTextProperty; } }
    public string SenderText { get { return SenderTextProperty.GetValue(); } set { SenderTextProperty.SetValue(value); } }

    #endregion

    #region LanguageLabel

    private readonly Property<string> _privateLanguageLabelProperty = new Property<string>();
    public Property<string> LanguageLabelProperty { get { return _privateLanguageLabelProperty; } }
    public string LanguageLabel { get { return LanguageLabelProperty.GetValue(); } set { LanguageLabelProperty.SetValue(value); } }

    #endregion

    #region DateLabel

    private readonly Property<string> _privateDateLabelProperty = new Property<string>();
    public Property<string> DateLabelProperty { get { return _privateDateLabelProperty; } }
    public string DateLabel { get { return DateLabelProperty.GetValue(); } set { DateLabelProperty.SetValue(value); } }

    #endregion

    #region SenderLabel

    private readonly Property<string> _privateSenderLabelProperty = new Property<string>();
    public Property<string> SenderLabelProperty { get { return _privateSenderLabelProperty; } }
    public string SenderLabel { get { return SenderLabelProperty.GetValue(); } set { SenderLabelProperty.SetValue(value); } }

    #endregion

    #region LanguageIcon

    private readonly Property<string> _privateLanguageIconProperty = new Property<string>();
    public Property<string> LanguageIconProperty { get { return _privateLanguageIconProperty; } }
    public string LanguageIcon { get { return LanguageIconProperty.GetValue(); } set { LanguageIconProperty.SetValue(value); } }

    #endregion

    #region CancelButtonText

    private readonly Property<string> _privateCancelButtonTextProperty = new Property<string>();
    public Property<string> CancelButtonTextProperty { get { return _privateCancelButtonTextProperty; } }
    public string CancelButtonText { get { return CancelButtonTextProperty.GetValue(); } set { CancelButtonTextProperty.SetValue(value); } }

    #endregion

    #region AcceptButtonText

    private readonly Property<string> _privateAcceptButtonTextProperty = new Property<string>();
    public Property<string> AcceptButtonTextProperty { get { return _privateAcceptButtonTextProperty; } }
    public string AcceptButtonText { get { return AcceptButtonTextProperty.GetValue(); } set { AcceptButtonTextProperty.SetValue(value); } }

    #endregion

    #region CancelIncomingButtonText

    private readonly Property<string> _privateCancelIncomingButtonTextProperty = new Property<string>();
    public Property<string> CancelIncomingButtonTextProperty { get { return _privateCancelIncomingButtonTextProperty; } }
    public string CancelIncomingButtonText { get { return CancelIncomingButtonTextProperty.GetValue(); } set { CancelIncomingButtonTextProperty.SetValue(value); } }

    #endregion

    #region ClickEffectEnable

    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    public Property<bool> ClickEffectEnableProperty { get { return _privateClickEffectEnableProperty; } }
    public bool ClickEffectEnable { get { return ClickEffectEnableProperty.GetValue(); } set { ClickEffectEnableProperty.SetValue(value); } }

    #endregion

    #region RightKingdom

    /// <summary>
    /// For incoming requests, true only when the request user's kingdom matches the current city's
    /// kingdom; for other requests it is always true.
    /// </summary>
    private readonly Property<bool> _privateRightKingdomProperty = new Property<bool>();
    public Property<bool> RightKingdomProperty { get { return _privateRightKingdomProperty; } }
    public bool RightKingdom { get { return RightKingdomProperty.GetValue(); } set { RightKingdomProperty.SetValue(value); } }

    #endregion

    #endregion

    #region Конструкторы

    /// <summary>
    /// Only stores the request; all labels are filled in CreateControls.
    /// </summary>
    public AllianceRequestItemControl(AllianceRequestData request)
        : base("AlliancePanel/AllianceRequestItemControl")
    {
        _requestData = request;
    }

    #endregion

    #region Публичные методы

    public void AcceptBtnClick()
    {
        // Two guards each show an alert and return without contacting the server. This first one
        // fires while the current city has a CityPhantom.
        if (CoreBase.Game.User.CurrentCity.CityPhantom != null)
        {
            PanelManager.OpenAlertDialog(
                Language.Message.Warnings,
                Language.Message.Warnings[107],
                PanelManager.Back,
                Language.Common.Close);
            return;
        }

        // The second guard fires when the user already belongs to an alliance with a positive id.
        // The message names that alliance as "[Tag] Name", for example "[ABC] North".
        if (CoreBase.Game.User.Alliance != null && CoreBase.Game.User.Alliance.Id > 0)
        {
            PanelManager.OpenAlertDialog(
                Language.Message.Warnings,
                string.Format(Language.Message.YouCantBeInSeveralClansAtTheSameTimeToJoinThisClanYouHaveToLeave,
                              "[" + CoreBase.Game.User.Alliance.Tag + "] " + CoreBase.Game.User.Alliance.Name),
                PanelManager.Back,
                Language.Common.Close);
            return;
        }

        // Writes tabIndex 0 into this control's panel data before sending the confirmation.
        Data.Set("tabIndex", 0);
        CoreBase.Server.Alliance.ConfirmRequestToUser(_requestData.Key);
    }

    /// <summary>
    /// Sends the decline, plays the sound and raises RequestIsDeclined, in that order and without
    /// any confirmation step.
    /// </summary>
    public void CancelBtnClick()
    {
        CoreBase.Server.Alliance.DeclineRequestToUser(_requestData.Key);
        SoundManager.Instance.PlaySoundByName("alliance_invitation_cancel");
        if (RequestIsDeclined != null) RequestIsDeclined();
    }

    /// <summary>
    /// Does not cancel directly. It opens AllianceCancelRequestByUserDialog with the request under
    /// "request".
    /// </summary>
    public void CancelIncomingButtonClick()
    {
        var data = new PanelData();
        data.Set("caption", Language.Message.Attention);
        data.Set("request", _requestData);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceCancelRequestByUserDialog>(), data);
    }

    /// <summary>
    /// Does nothing when the request user has no alliance. Removing before adding keeps a single
    /// subscription. The request goes through AllianceManager, while the reply is awaited on
    /// Server.Alliance.AllianceInfo.
    /// </summary>
    public void InfoBtnClick()
    {
        if (_requestData.User.Alliance == null) return;
        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
        CoreBase.Server.Alliance.AllianceInfo += EnemyAllianceInfoHandler;

        CoreBase.Game.AllianceManager.GetAllianceInfo(_requestData.User.Alliance.Id);
    }

    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    /// <summary>
    /// Lets the owner identify this row by request key.
    /// </summary>
    public string Key
    {
        get { return _requestData.Key; }
    }

    #endregion

    #region Переопределенные методы

    /// <summary>
    /// Drops a pending info subscription if the row is cleaned before the reply arrives.
    /// </summary>
    public override void Clean()
    {
        base.Clean();

        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // With no alliance on the request user, no label or crest is set.
        if (_requestData.User.Alliance == null) return;

        Name = "[" + _requestData.User.Alliance.Tag + "] " + _requestData.User.Alliance.Name;

        IsIncoming = _requestData.Type == MessageType.AllianceRequestFromUser;
        if (IsIncoming)
        {
            // Only incoming requests compare kingdoms, using User.Location.KingdomId.
            RightKingdom = _requestData.User.Location.KingdomId == CoreBase.Game.User.CurrentCity.KingdomId;
        }
        else
        {
            RightKingdom = true;
        }

        LanguageText = Language.Alliance_PlayerNotIn_Dialog.Tongue;
        SenderText = Language.Alliance_PlayerNotIn_Dialog.SentWho;
        // The date caption reads "received" for incoming requests and "sent" otherwise, matching
        // the IsIncoming test.
        DateText = _requestData.Type == MessageType.AllianceRequestFromUser
                       ? Language.Alliance_PlayerNotIn_Dialog.ReceivedWhen
                       : Language.Alliance_PlayerNotIn_Dialog.SentWhen;

        LanguageLabel = LanguageInitializer.getLanguageName(_requestData.User.Alliance.Language);
        SenderLabel = _requestData.User.Name;
        // Converts to local time and shows 24-hour time first, then day/month/four-digit year:
        // HH:mm dd/MM/yyyy.
        DateLabel = string.Format("{0:HH}:{0:mm} {0:dd}/{0:MM}/{0:yyyy}", _requestData.Date.ToLocalTime());
        LanguageIcon = LanguageInitializer.getLanguageIcons(_requestData.User.Alliance.Language);

        AcceptButtonText = Language.Common.AcceptInvitation;
        CancelButtonText = Language.Common.CancelInvitation;
        CancelIncomingButtonText = Language.Common.CancelRequest;

        InitCrest(_requestData.User.Alliance.Gerb);
    }

    #endregion

    #region Методы

    /// <summary>
    /// Unsubscribes first, so only the first AllianceInfo after a click opens a panel. Both the id
    /// and the full data are passed to EnemyAlliancePanel.
    /// </summary>
    private void EnemyAllianceInfoHandler(AllianceData alliance)
    {
        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
        
        var data = new PanelData();
        data.Set("allianceId", alliance.Id);
        data.Set("alliance", alliance);
        PanelManager.Instance.OpenPanel(typeof(EnemyAlliancePanel), data);
        SoundManager.Instance.PlaySoundByName("alliance");
    }
    #endregion
}
