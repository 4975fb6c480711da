/*
 * Renders one alliance wall post and reports what the user does with it to its owner.
 * CreateControls uses the current user's role, alliance and authorship to decide whether the
 * selection checkbox and remove button appear, then sets layout widths and fills in the text and
 * avatar. A checkbox toggle raises Clicked with the new state and the message key. A confirmed
 * delete raises RemoveClicked with the key. The info button requests the author's statistics and
 * opens an enemy player panel when they arrive. PreferableSize measures the rendered message so
 * the row height follows the text.
 */
using static Language;
using UnityEngine;

public class AllianceWallMessageControl : ControlWithAvatar
{
    /// <summary>
    /// Id of the alliance whose wall holds this post. It is compared with the viewer's own alliance
    /// to decide whether the moderation checkbox is shown.
    /// </summary>
    private readonly int _allianceId;
    private readonly Data.AllianceWallMessageData _messageData;
    /// <summary>
    /// Height of the rendered message widget, measured again on every PreferableSize read.
    /// </summary>
    private int _messageHeight;
    /// <summary>
    /// Each backing property below is exposed as it is and paired with a plain accessor that reads
    /// and writes through GetValue and SetValue.
    /// </summary>
    private readonly EZData.Property<string> _privateMessageAuthorProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateMessageProperty = new EZData.Property<string>();
    private readonly EZData.Property<bool> _privateCheckboxEnableProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _privateRemoveButtonEnableProperty = new EZData.Property<bool>();
    private readonly EZData.Property<Vector3> _privateIconBlockPositionProperty = new EZData.Property<Vector3>();
    private readonly EZData.Property<string> _privateMessageDateProperty = new EZData.Property<string>();
    private readonly EZData.Property<int> _privateMessageWidthProperty = new EZData.Property<int>();
    private readonly EZData.Property<Vector3> _privateMessagePositionProperty = new EZData.Property<Vector3>();
    private readonly EZData.Property<bool> _privateCheckedProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();

    public AllianceWallMessageControl(int allianceId, Data.AllianceWallMessageData messageData)
        : base("AlliancePanel/AllianceWallMessageControl")
    {
        _allianceId = allianceId;
        _messageData = messageData;
    }

    /// <summary>
    /// Raised by CheckboxClick with the toggled state and the message key.
    /// </summary>
    public event Parameter2Handler<bool, string> Clicked;
    /// <summary>
    /// Raised only after the user confirms deletion in the alert dialog, and carries the message
    /// key.
    /// </summary>
    public event ParameterHandler<string> RemoveClicked;

    public EZData.Property<string> MessageAuthorProperty
    {
        get { return _privateMessageAuthorProperty; }
    }

    public string MessageAuthor
    {
        get { return MessageAuthorProperty.GetValue(); }
        set { MessageAuthorProperty.SetValue(value); }
    }

    public EZData.Property<string> MessageProperty
    {
        get { return _privateMessageProperty; }
    }

    public string Message
    {
        get { return MessageProperty.GetValue(); }
        set { MessageProperty.SetValue(value); }
    }

    public EZData.Property<bool> CheckboxEnableProperty
    {
        get { return _privateCheckboxEnableProperty; }
    }

    public bool CheckboxEnable
    {
        get { return CheckboxEnableProperty.GetValue(); }
        set { CheckboxEnableProperty.SetValue(value); }
    }

    public EZData.Property<bool> RemoveButtonEnableProperty
    {
        get { return _privateRemoveButtonEnableProperty; }
    }

    public bool RemoveButtonEnable
    {
        get { return RemoveButtonEnableProperty.GetValue(); }
        set { RemoveButtonEnableProperty.SetValue(value); }
    }

    public EZData.Property<Vector3> IconBlockPositionProperty
    {
        get { return _privateIconBlockPositionProperty; }
    }

    public Vector3 IconBlockPosition
    {
        get { return IconBlockPositionProperty.GetValue(); }
        set { IconBlockPositionProperty.SetValue(value); }
    }

    public EZData.Property<string> MessageDateProperty
    {
        get { return _privateMessageDateProperty; }
    }

    public string MessageDate
    {
        get { return MessageDateProperty.GetValue(); }
        set { MessageDateProperty.SetValue(value);}
    }

    public EZData.Property<int> MessageWidthProperty
    {
        get { return _privateMessageWidthProperty; }
    }

    public int MessageWidth
    {
        get { return MessageWidthProperty.GetValue(); }
        set { MessageWidthProperty.SetValue(value); }
    }

    public EZData.Property<Vector3> MessagePositionProperty
    {
        get { return _privateMessagePositionProperty; }
    }

    public Vector3 MessagePosition
    {
        get { return MessagePositionProperty.GetValue(); }
        set { MessagePositionProperty.SetValue(value); }
    }

    public EZData.Property<bool> CheckedProperty
    {
        get { return _privateCheckedProperty; }
    }

    public bool Checked
    {
        get { return CheckedProperty.GetValue(); }
        set { CheckedProperty.SetValue(value); }
    }

    public EZData.Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }

    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    /// <summary>
    /// Opens a confirmation alert. The confirm callback first closes the dialog with Back and then
    /// raises RemoveClicked, while cancel only closes it, so nothing is removed here directly.
    /// </summary>
    public void RemoveButtonClick()
    {
        PanelManager.OpenAlertDialog(
            Language.Message.Attention,
            Language.Message.YouSureYouWantToDeleteMessage,
            () =>
            {
                PanelManager.Back();

                if (RemoveClicked != null)
                {
                    RemoveClicked(_messageData.Key);
                }
            },
            Common.Delete,
            PanelManager.Back,
            Common.Cancel,
            true);
    }

    public void CheckboxClick()
    {
        // XOR with true flips the flag: false becomes true and true becomes false.
        Checked ^= true;

        if (Clicked != null)
        {
            Clicked(Checked, _messageData.Key);
        }
    }

    public void InfoBtnClick()
    {
        // A post without author data makes this button do nothing.
        if (_messageData != null && _messageData.User != null)
        {
            // Removing the handler before adding it keeps a single subscription when the button is
            // pressed several times before a reply comes.
            CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
            CoreBase.Game.EnemyManager.StatisticReceived += UserStatisticReceivedHandler;

            CoreBase.Game.EnemyManager.RequestStatistic(_messageData.User.Id);
        }
    }

    /// <summary>
    /// Press start and press end turn the click highlight on and off.
    /// </summary>
    public void OnPressStart()
    {
        ClickEffectEnable = true;
    }

    public void OnPressEnd()
    {
        ClickEffectEnable = false;
    }

    public override Point PreferableSize
    {
        get
        {
            // Measures the rendered message widget's bounds and passes their height to the size
            // controller as the messageHeight parameter before the base computes the size, so
            // longer text gives a taller row.
            Transform messageTransform = Instance.transform.Find("bg/Message");
            Bounds messageBounds = NGUIMath.CalculateRelativeWidgetBounds(messageTransform);
            _messageHeight = (int)messageBounds.size.y;
            _preferableSizeController.SetParameter("messageHeight", _messageHeight);

            return base.PreferableSize;
        }
    }

    public override void Clean()
    {
        base.Clean();
        // Drops the statistics subscription in case the control is cleaned before a requested
        // reply arrives.
        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Checked = false;
        // Only the Bard and Leader roles get the checkbox. The roles are compared as integers
        // because the two enum types differ.
        bool checkboxEnable = (int)CoreBase.Game.User.AllianceRole == (int)Braredex.Vikings.Server.API.AllianceMemberRoleType.Bard ||
                              (int)CoreBase.Game.User.AllianceRole == (int)Braredex.Vikings.Server.API.AllianceMemberRoleType.Leader;
        // Only the author of the post sees the remove button.
        bool removeButtonEnable = CoreBase.Game.User.Id == _messageData.User.Id;

        // When the viewer has no alliance or is looking at another alliance's wall, the checkbox
        // is disabled whatever the role.
        if (CoreBase.Game.User.Alliance == null || CoreBase.Game.User.Alliance.Id != _allianceId)
        {
            checkboxEnable = false;
        }

        CheckboxEnable = checkboxEnable;
        RemoveButtonEnable = removeButtonEnable;

        SetWidgetsPositionAndSize(checkboxEnable, removeButtonEnable);

        // The stored date is converted to local time before it is formatted as a string.
        MessageDate = _messageData.Date.ToLocalTime().ToString();
        MessageAuthor = DataHelper.GetUserName(_messageData.User);
        Message = _messageData.Message;
        InitAvatar(_messageData.User.Photo);
    }

    /// <summary>
    /// Worked widths: with both checkbox and remove button shown the width is 510. Hiding the
    /// checkbox adds 50, giving 560. Hiding the remove button adds another 50, so with neither
    /// shown the width is 610. Hiding the checkbox also moves the icon block and the message left
    /// by 58 units (68 to 10, 146 to 88).
    /// </summary>
    protected virtual void SetWidgetsPositionAndSize(bool checkboxEnable, bool removeButtonEnable)
    {
        MessageWidth = 510;

        if (checkboxEnable)
        {
            IconBlockPosition = new Vector3(68, -9);
            MessageWidth = 510;
            MessagePosition = new Vector3(146, -38);
        }
        else
        {
            IconBlockPosition = new Vector3(10, -9);
            MessageWidth += 50;
            MessagePosition = new Vector3(88, -38);
        }

        if (!removeButtonEnable)
        {
            MessageWidth += 50;
        }
    }

    /// <summary>
    /// Unsubscribes itself on the first reply, so later statistic events do not open more panels.
    /// It then opens EnemyPlayerPanel with the received statistic stored under the user key.
    /// </summary>
    private void UserStatisticReceivedHandler(Data.UserStatistic user)
    {
        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;

        PanelData data = new PanelData();
        data.Set("user", user);

        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data, -1);
    }
}
