/*
 * Fills the player card opened from a chat name: name, kingdom, avatar, an optional alliance row
 * with crest, and actions to copy the name, send a message, blacklist or open the alliance.
 * CreateControls sets the fixed labels and requests the sender's statistic. InfoGetted stores the
 * statistic and, when the sender has an alliance, requests it; AllianceGetted then fills the
 * alliance row and crest. The message, blacklist and player-info actions do nothing until the
 * statistic has arrived. Server handlers remove themselves when they run and are all removed again
 * in Clean.
 */
using Data;
using EZData;
using UnityEngine;

public class ChatPlayerInformationBlock : DynamicControl
{
    private ChatData _chatData;
    /// <summary>
    /// Null until InfoGetted runs; the actions that need the user check it first.
    /// </summary>
    private UserStatistic _statistic;
    /// <summary>
    /// Zero until AllianceGetted stores the id of the alliance that OpenAlliance requests.
    /// </summary>
    private int _allianceId;
    private readonly Property<string> _privateCloseTextProperty = new Property<string>();
    private readonly Property<string> _privatePlayerNameProperty = new Property<string>();
    private readonly Property<bool> _privateAllianceVisibilityProperty = new Property<bool>();
    private readonly Property<string> _privateAllianceTitleProperty = new Property<string>();
    private readonly Property<string> _privateAllianceNameProperty = new Property<string>();
    private readonly Property<string> _privateCopyTextProperty = new Property<string>();
    private readonly Property<string> _privateSendMessageTextProperty = new Property<string>();
    private readonly Property<string> _privateBlackListTextProperty = new Property<string>();
    private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();
    private readonly Property<Texture2D> _privateAvatarProperty = new Property<Texture2D>();
    private readonly Property<Texture2D> _privateFormTextureProperty = new Property<Texture2D>();
    private readonly Property<bool> _privateClickNameEffectEnableProperty = new Property<bool>();
    private readonly Property<bool> _privateClickMessageEffectEnableProperty = new Property<bool>();
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    private readonly Property<bool> _privateClickBlackListEffectEnableProperty = new Property<bool>();
    private readonly Property<string> _privateKingdomNameProperty = new Property<string>();
    private readonly Property<Vector3> _privateIconPositionProperty = new Property<Vector3>();
    private readonly Property<Vector3> _privateLabelsPositionProperty = new Property<Vector3>();
    private readonly Property<string> _privateAllianceLabelProperty = new Property<string>();
    private readonly Property<string> _privateKingdomLabelProperty = new Property<string>();
    public ChatPlayerInformationBlock(PanelData data)
        : base("ChatPanel/ChatPlayerMenu")
    {
        // Only the ChatData is kept here; CopyName reads the input control from Data under
        // "ChatContoll".
        _chatData = data.Get<ChatData>("ChatData");
    }

    public Property<string> CloseTextProperty
    {
        get { return _privateCloseTextProperty; }
    }

    public string CloseText
    {
        get { return CloseTextProperty.GetValue(); }
        set { CloseTextProperty.SetValue(value); }
    }

    public Property<string> PlayerNameProperty
    {
        get { return _privatePlayerNameProperty; }
    }

    public string PlayerName
    {
        get { return PlayerNameProperty.GetValue(); }
        set { PlayerNameProperty.SetValue(value); }
    }

    public Property<bool> AllianceVisibilityProperty
    {
        get { return _privateAllianceVisibilityProperty; }
    }

    public bool AllianceVisibility
    {
        get { return AllianceVisibilityProperty.GetValue(); }
        set { AllianceVisibilityProperty.SetValue(value); }
    }

    public Property<string> AllianceTitleProperty
    {
        get { return _privateAllianceTitleProperty; }
    }

    public string AllianceTitle
    {
        get { return AllianceTitleProperty.GetValue(); }
        set { AllianceTitleProperty.SetValue(value); }
    }

    public Property<string> AllianceNameProperty
    {
        get { return _privateAllianceNameProperty; }
    }

    public string AllianceName
    {
        get { return AllianceNameProperty.GetValue(); }
        set { AllianceNameProperty.SetValue(value); }
    }

    public Property<string> CopyTextProperty
    {
        get { return _privateCopyTextProperty; }
    }

    public string CopyText
    {
        get { return CopyTextProperty.GetValue(); }
        set { CopyTextProperty.SetValue(value); }
    }

    public Property<string> SendMessageTextProperty
    {
        get { return _privateSendMessageTextProperty; }
    }

    public string SendMessageText
    {
        get { return SendMessageTextProperty.GetValue(); }
        set { SendMessageTextProperty.SetValue(value); }
    }

    public Property<string> BlackListTextProperty
    {
        get { return _privateBlackListTextProperty; }
    }

    public string BlackListText
    {
        get { return BlackListTextProperty.GetValue(); }
        set { BlackListTextProperty.SetValue(value); }
    }

    public Property<Texture2D> IconProperty
    {
        get { return _privateIconProperty; }
    }

    public Texture2D Icon
    {
        get { return IconProperty.GetValue(); }
        set { IconProperty.SetValue(value); }
    }

    public Property<Texture2D> AvatarProperty
    {
        get { return _privateAvatarProperty; }
    }

    public Texture2D Avatar
    {
        get { return AvatarProperty.GetValue(); }
        set { AvatarProperty.SetValue(value); }
    }

    public Property<Texture2D> FormTextureProperty
    {
        get { return _privateFormTextureProperty; }
    }

    public Texture2D FormTexture
    {
        get { return FormTextureProperty.GetValue(); }
        set { FormTextureProperty.SetValue(value); }
    }

    public Property<bool> ClickNameEffectEnableProperty
    {
        get { return _privateClickNameEffectEnableProperty; }
    }

    public bool ClickNameEffectEnable
    {
        get { return ClickNameEffectEnableProperty.GetValue(); }
        set { ClickNameEffectEnableProperty.SetValue(value); }
    }

    public Property<bool> ClickMessageEffectEnableProperty
    {
        get { return _privateClickMessageEffectEnableProperty; }
    }

    public bool ClickMessageEffectEnable
    {
        get { return ClickMessageEffectEnableProperty.GetValue(); }
        set { ClickMessageEffectEnableProperty.SetValue(value); }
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

    public Property<bool> ClickBlackListEffectEnableProperty
    {
        get { return _privateClickBlackListEffectEnableProperty; }
    }

    public bool ClickBlackListEffectEnable
    {
        get { return ClickBlackListEffectEnableProperty.GetValue(); }
        set { ClickBlackListEffectEnableProperty.SetValue(value); }
    }

    public Property<string> KingdomNameProperty
    {
        get { return _privateKingdomNameProperty; }
    }

    public string KingdomName
    {
        get { return KingdomNameProperty.GetValue(); }
        set { KingdomNameProperty.SetValue(value); }
    }

    public Property<Vector3> IconPositionProperty
    {
        get { return _privateIconPositionProperty; }
    }

    public Vector3 IconPosition
    {
        get { return IconPositionProperty.GetValue(); }
        set { IconPositionProperty.SetValue(value); }
    }

    public Property<Vector3> LabelsPositionProperty
    {
        get { return _privateLabelsPositionProperty; }
    }

    public Vector3 LabelsPosition
    {
        get { return LabelsPositionProperty.GetValue(); }
        set { LabelsPositionProperty.SetValue(value); }
    }

    public Property<string> AllianceLabelProperty
    {
        get { return _privateAllianceLabelProperty; }
    }

    public string AllianceLabel
    {
        get { return AllianceLabelProperty.GetValue(); }
        set { AllianceLabelProperty.SetValue(value); }
    }

    public Property<string> KingdomLabelProperty
    {
        get { return _privateKingdomLabelProperty; }
    }

    public string KingdomLabel
    {
        get { return KingdomLabelProperty.GetValue(); }
        set { KingdomLabelProperty.SetValue(value); }
    }    

    /// <summary>
    /// Plays the close sound and steps back to the previous panel; SendMessage reuses this.
    /// </summary>
    public void Close()
    {
        SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
        PanelManager.Back();
    }

    public override void Clean()
    {
        base.Clean();
        // Removes every server and name subscription this card may still hold, in case it closes
        // before a reply arrives.
        CoreBase.Server.Enemy.UserStatisticReceivedEvent -= InfoGetted;
        CoreBase.Server.Alliance.AllianceInfo -= AllianceGetted;
        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
        _chatData.NameUpdateEvent -= ChatDataOnNameUpdateEvent;
    }

    /// <summary>
    /// Each start/end pair sets and clears a highlight flag for a bound button while it is pressed.
    /// </summary>
    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    public void AddToBlackList()
    {
        // Blacklisting needs the user from the statistic, so taps before the statistic arrives are
        // ignored.
        if (_statistic == null)
        {
            return;
        }
        PanelManager.OpenAddBlacklistUserDialog(_statistic.User);
    }

    public void SendMessage()
    {
        if (_statistic == null)
        {
            return;
        }
        // This card is closed before the player panel opens; the opened panel is then switched to
        // tab 2 if GetPanel finds it.
        var data = new PanelData();
        data.Set("user", _statistic);
        Close();
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data);
        var panel = PanelManager.Instance.GetPanel<EnemyPlayerPanel>();
        if (panel != null)
        {
            panel.SetTab(2);
        }
    }

    public void OpenPlayerInfo()
    {
        if (_statistic == null)
        {
            return;
        }
        // Opens the player panel without selecting a tab and without closing this card.
        var data = new PanelData();
        data.Set("user", _statistic);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data);
        return;
    }

    public void CopyName()
    {
        var control = Data.Get<ChatInputFieldControl>("ChatContoll");
        var chatData = Data.Get<ChatData>("ChatData");
        // The chat input is selected, the name is inserted, and the input is selected again before
        // returning to the previous panel.
        var input = control.Instance.gameObject.GetComponentInChildren<UIInputEx>();
        input.OnSelectEvent();
        // Trimming drops the joining space when LastName is empty: "A" and "" give "A ", which
        // becomes "A".
        var name = chatData.FirstName + " " + chatData.LastName;
        input.InsertWithSpacing(name.Trim(), true, true);
        input.OnSelectEvent();
        PanelManager.Back();
    }

    public void PressNameStart()
    {
        ClickNameEffectEnable = true;
    }

    public void PressNameEnd()
    {
        ClickNameEffectEnable = false;
    }

    public void PressMessageStart()
    {
        ClickMessageEffectEnable = true;
    }

    public void PressMessageEnd()
    {
        ClickMessageEffectEnable = false;
    }

    public void PressBlackListStart()
    {
        ClickBlackListEffectEnable = true;
    }

    public void PressBlackListEnd()
    {
        ClickBlackListEffectEnable = false;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Static labels come from the language tables; PlayerName follows later name changes
        // through ChatDataOnNameUpdateEvent.
        CloseText = Language.Common.Close;
        PlayerName = _chatData.FirstName;
        // The kingdom name is looked up in the kingdom manager's table keyed by the sender's
        // KingdomId.
        KingdomName = CoreBase.Game.KingdomManager.KingdomsById[_chatData.KingdomId].Name;
        KingdomLabel = Language.Common.Kingdom;
        _chatData.NameUpdateEvent += ChatDataOnNameUpdateEvent;
        // The alliance row stays hidden until AllianceGetted finds the sender among the members.
        AllianceVisibility = false;
        CopyText = Language.Chat_Dialog.CopyName;
        SendMessageText = Language.Chat_Dialog.SendMessage;
        BlackListText = Language.Chat_Dialog.ToBlackList;
        // The avatar loads into AvatarProperty; the alliance part waits for the statistic reply
        // requested next.
        Helper.LoadUserAvatar(_chatData.Photo, AvatarProperty);
        CoreBase.Server.Enemy.RequestUserStatistic(_chatData.UserId);
        CoreBase.Server.Enemy.UserStatisticReceivedEvent += InfoGetted;
    }

    /// <summary>
    /// Keeps the card's name in step when the sender's name changes after the card has opened.
    /// </summary>
    private void ChatDataOnNameUpdateEvent()
    {
        PlayerName = _chatData.FirstName;
    }   

    private void InfoGetted(UserStatistic statistic)
    {
        // The statistic is stored and the handler removed, so only the first reply after the
        // request is used.
        _statistic = statistic;
        CoreBase.Server.Enemy.UserStatisticReceivedEvent -= InfoGetted;
        // An alliance id of 0 skips the alliance request and leaves the row hidden.
        if (statistic.User.Alliance.Id != 0)
        {
            AllianceTitle = Language.Mail_Dialog.Alliance;
            // The handler is subscribed before the request, so a reply raised during
            // GetAllianceInfo still reaches AllianceGetted.
            CoreBase.Server.Alliance.AllianceInfo += AllianceGetted;
            CoreBase.Game.AllianceManager.GetAllianceInfo(statistic.User.Alliance.Id);
        }
    }

    public void OpenAlliance()
    {
        // Removing before adding keeps exactly one subscription when the alliance is tapped
        // repeatedly.
        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
        CoreBase.Server.Alliance.AllianceInfo += EnemyAllianceInfoHandler;
        // If no alliance reply has been handled yet, _allianceId is still 0 and that id is
        // requested as it is.
        CoreBase.Game.AllianceManager.GetAllianceInfo(_allianceId);
    }

    private void AllianceGetted(AllianceData data)
    {
        // Name, label and id are set for whatever alliance reply arrives; the row becomes visible
        // only if the sender is listed among its members.
        AllianceName = data.Name;
        AllianceLabel = Language.Common.Alliance + ":";
        _allianceId = data.Id;
        // Scans the members for the sender; the crest is read and set inside the loop once the
        // sender is found.
        foreach (var member in data.Members.List)
        {
            if (member.User.Id != _chatData.UserId)
            {
                continue;
            }

            AllianceVisibility = true;
            // The crest string is split on ';' and needs at least four parts. Part 0 picks the
            // icon, part 1 the form and part 2 the colour, and each is shifted by 1 to make the
            // dictionary key. For "2;1;3;0" this gives icon key 3, colour key 4 and form key 2
            // within that colour.
            var parts = data.Gerb.Split(';');
            if (parts.Length < 4)
            {
                // A crest string with fewer than four parts returns here, before the crest images
                // are set.
                CoreBase.Server.Alliance.AllianceInfo -= AllianceGetted;
                return;
            }
            var itemNumber = parts[1];
            var colorNumber = parts[2];

            var icon = CoreBase.Game.Dictionary.AllianceCrestsIcons[System.Convert.ToInt32(parts[0]) + 1];
            var iconAssetId = icon.AssetId;
            SetImage(IconProperty, iconAssetId, false);

            // The colour entry is cast to CrestColor and supplies the set of form textures, so the
            // form depends on both the colour and the item number.
            var color = (CrestColor)CoreBase.Game.Dictionary.AllianceCrestsColors[System.Convert.ToInt32(colorNumber) + 1];
            var formTextureName = color.Forms[System.Convert.ToInt32(itemNumber) + 1].AssetId;
            SetImage(FormTextureProperty, formTextureName, false);
        }
        // Removed after the member scan, so this handler runs for only one alliance reply.
        CoreBase.Server.Alliance.AllianceInfo -= AllianceGetted;
    }

    private void EnemyAllianceInfoHandler(AllianceData allianceData)
    {
        // The reply's data is not read; the panel opens with the stored _allianceId.
        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
        var data = new PanelData();
        data.Set("allianceId", _allianceId);
        PanelManager.Instance.OpenPanel(typeof(EnemyAlliancePanel), data);
        SoundManager.Instance.PlaySoundByName("alliance", string.Empty);
    }
}
