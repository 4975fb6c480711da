/*
 * Form for sending one message to every member of the player's alliance, with subject and message
 * fields bound to string properties. SendButtonClick stops at the first failed check with an
 * alert; if every check passes, it sends subject and body to the server and navigates back. When
 * the MessageBlock child, its scroll view and its input are all found, CreateControls hooks the
 * input's Changed event. ChangedHandler then sizes the input's collider and scrolls the caret line
 * into view.
 */
using System;

using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

using UnityEngine;

using EZData;

public class AllianceMessageToAllControl : DynamicControl
{
    UIInputEx _input;
    Transform _messageBlock;
    UIScrollView _scroll;
    /// <summary>
    /// Protected so a subclass can change them in its constructor; MinFieldHeight is the label
    /// height above which the collider grows, and MinFieldWidth is the collider width used then.
    /// </summary>
    protected int MinFieldHeight;
    protected int MinFieldWidth;

	public AllianceMessageToAllControl () : base ("AlliancePanel/AllianceMessageToAllControl")
	{
        MinFieldHeight = 450;
        MinFieldWidth = 672;
	}

	#region Public Properties

    private readonly Property<string> _privateTitleProperty = new Property<string>();
    public Property<string> TitleProperty
    {
        get
        {
            return _privateTitleProperty;
        }
    }
    public string Title
    {
        get
        {
            return TitleProperty.GetValue();
        }
        set
        {
            TitleProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateWhomBlockTitleProperty = new Property<string>();
    public Property<string> WhomBlockTitleProperty
    {
        get
        {
            return _privateWhomBlockTitleProperty;
        }
    }
    public string WhomBlockTitle
    {
        get
        {
            return WhomBlockTitleProperty.GetValue();
        }
        set
        {
            WhomBlockTitleProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateWhomBlockTextProperty = new Property<string>();
    public Property<string> WhomBlockTextProperty
    {
        get
        {
            return _privateWhomBlockTextProperty;
        }
    }
    public string WhomBlockText
    {
        get
        {
            return WhomBlockTextProperty.GetValue();
        }
        set
        {
            WhomBlockTextProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateThemeBlockTitleProperty = new Property<string>();
    public Property<string> ThemeBlockTitleProperty
    {
        get
        {
            return _privateThemeBlockTitleProperty;
        }
    }
    public string ThemeBlockTitle
    {
        get
        {
            return ThemeBlockTitleProperty.GetValue();
        }
        set
        {
            ThemeBlockTitleProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateThemeBlockTextProperty = new Property<string>();
    public Property<string> ThemeBlockTextProperty
    {
        get
        {
            return _privateThemeBlockTextProperty;
        }
    }
    public string ThemeBlockText
    {
        get
        {
            return ThemeBlockTextProperty.GetValue();
        }
        set
        {
            ThemeBlockTextProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateMessageBlockTitleProperty = new Property<string>();
    public Property<string> MessageBlockTitleProperty
    {
        get
        {
            return _privateMessageBlockTitleProperty;
        }
    }
    public string MessageBlockTitle
    {
        get
        {
            return MessageBlockTitleProperty.GetValue();
        }
        set
        {
            MessageBlockTitleProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateMessageBlockTextProperty = new Property<string>();
    public Property<string> MessageBlockTextProperty
    {
        get
        {
            return _privateMessageBlockTextProperty;
        }
    }
    public string MessageBlockText
    {
        get
        {
            return MessageBlockTextProperty.GetValue();
        }
        set
        {
            MessageBlockTextProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateSendButtonTitleProperty = new Property<string>();
    public Property<string> SendButtonTitleProperty
    {
        get
        {
            return _privateSendButtonTitleProperty;
        }
    }
    public string SendButtonTitle
    {
        get
        {
            return SendButtonTitleProperty.GetValue();
        }
        set
        {
            SendButtonTitleProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateCancelButtonTitleProperty = new Property<string>();
    public Property<string> CancelButtonTitleProperty
    {
        get
        {
            return _privateCancelButtonTitleProperty;
        }
    }
    public string CancelButtonTitle
    {
        get
        {
            return CancelButtonTitleProperty.GetValue();
        }
        set
        {
            CancelButtonTitleProperty.SetValue(value);
        }
    }
    #endregion

    #region Public Methods

    public void SendButtonClick()
    {
        // Validation order: empty message, then subject length, then whitespace-only subject, then
        // whitespace-only message, then each message character; every failure opens an alert with
        // PanelManager.Back as its action and returns without sending.
        if (MessageBlockText.Length == 0)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.EnterTextOfMessage, PanelManager.Back, Language.Common.Close, null, null, false);
            return;
        }

        // A subject of 1 to 40 characters passes; one with 41 characters or none shows the subject
        // alert.
        if (ThemeBlockText.Length == 0 || ThemeBlockText.Length > 40)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToIndicateSubjectOfMessage, PanelManager.Back, Language.Common.Close, null, null, false);
            return;
        }

        string messageText = ThemeBlockText;
        // The length check counts spaces, so a subject of three spaces passes it and is caught
        // here by Trim.
        if (string.IsNullOrEmpty(messageText.Trim()))
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToIndicateSubjectOfMessage, PanelManager.Back, Language.Common.Close, null, null, false);
            return;
        }

        messageText = MessageBlockText;
        if (string.IsNullOrEmpty(messageText.Trim()))
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.EnterTextOfMessage, PanelManager.Back, Language.Common.Close, null, null, false);
            return;
        }

        // Only the message body is checked symbol by symbol; the subject is not put through this
        // check.
        for (int i = 0; i < MessageBlockText.Length; i++)
        {
            char symbol = MessageBlockText[i];
            if (!Helper.IsAcceptableSymbolForText(symbol))
            {
                PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouEnteredInvalidSymbol, PanelManager.Back, Language.Common.Close, null, null, false);
                return;
            }
        }

        // Subject and body are sent as entered, not trimmed; the form then navigates back straight
        // after the call.
        CoreBase.Server.Alliance.SendAllianceMessage(ThemeBlockText, MessageBlockText);
        PanelManager.Back();
    }

    public void CancelButtonClick()
    {
        PanelManager.Back();
    }

    #endregion

	#region Private Methods

    public override void Clean()
    {
        // The alliance handler is removed unconditionally because CreateControls subscribes it
        // before any lookup that can return early; the input handler exists only when every lookup
        // succeeded.
        base.Clean();
        if (_input != null)
            _input.Changed -= ChangedHandler;

        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Title = Language.Alliance_PlayerIn_MessageToAllClanParticipants_Screen.SendMessageToAllClanParticipants;
        WhomBlockTitle = Language.Alliance_PlayerIn_MessageToAllClanParticipants_Screen.ToWhom;
        WhomBlockText = Language.Alliance_PlayerIn_MessageToAllClanParticipants_Screen.AllParticipantsOfClan;
        ThemeBlockTitle = Language.Alliance_PlayerIn_MessageToAllClanParticipants_Screen.Subject;
        ThemeBlockText = string.Empty;
        MessageBlockTitle = Language.Alliance_PlayerIn_MessageToAllClanParticipants_Screen.TextOfMessage;
        MessageBlockText = string.Empty;

        SendButtonTitle = Language.Common.Send;
        CancelButtonTitle = Language.Common.Cancel;

        // Subscribed before the lookups below, so it is registered even if MessageBlock, the
        // scroll view or the input is missing.
        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;

        // Each early return leaves the remaining fields null and ChangedHandler unattached;
        // ChangedHandler uses both _input and _scroll, which holds because it is attached only
        // after both are found.
        _messageBlock = Instance.transform.Find("MessageBlock");
        if(_messageBlock == null)
            return;

        _scroll = _messageBlock.GetComponentInChildren<UIScrollView>();
        if (_scroll == null)
            return;

        _input = _messageBlock.GetComponentInChildren<UIInputEx>();
        if (_input == null)
            return;

        _input.Changed += ChangedHandler;
    }

    void SelectedHandler(bool visible)
    {
    }

    protected override void FrameUpdate()
    {
        /*
        * Workaround for mobile application.
        * Because of using UIScrollView for DynamicList
        * we have a problem with partial display of control,
        * if it's poision does not fit the clipping rect of scroll view.
        * So we have to refresh parent to solve the problem.
        */
        Parent.Update();
        ParentPanel.Update();
    }

    /// <summary>
    /// Keeps the base width and fits the height to the parent content area minus 90 and the
    /// keyboard height divided by the panel scale; for example, a parent height of 700, keyboard
    /// 300 and scale 1.5 give 700 - 90 - 200 = 410.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            return new Point(
                    base.PreferableSize.X,
                    Parent.ContentTransform.GetComponent<UIWidget>().height - 90 - (int)(KeyboardWrapper.Instance.KeyboardHeight / PanelManager.Instance.Scale));
        }
    }

    /// <summary>
    /// Any other update type is ignored; a removal closes every open panel.
    /// </summary>
    void AllianceChangedHandler(UpdateTypes v)
    {
        if (v == UpdateTypes.Remove)
            PanelManager.CloseAll();
    }

    void ChangedHandler(object sender, EventArgs e)
    {
        // Once the text is taller than MinFieldHeight, the collider takes MinFieldWidth by the
        // label height, centred half a width right and half a height down; for a 600-unit label
        // that is size 672 by 600 with centre 336, -300.
        if (_input.label.localSize.y > MinFieldHeight)
        {
            var collider = _input.GetComponentInChildren<BoxCollider>();
            collider.size = new Vector3(MinFieldWidth, _input.label.localSize.y);
            collider.center = new Vector3(MinFieldWidth / 2, -_input.label.localSize.y / 2);
        }

        // With the caret at the end, bounds are recalculated and the vertical drag amount ends at
        // 1, the far end of the content, so newly typed text stays in view.
        if (_input.IsSelectionAtEnd())
        {
            _scroll.ResetBounds();
            _scroll.SetDragAmount(0, 0, false);
            _scroll.SetDragAmount(0, 1, false);
        }
        else
        {
            var pos = _input.GetSelectionPosition();
            pos.y = -pos.y;

            int currentLineNumber = (int)(pos.y / _input.label.lineHeight);
            float boxCenterPos = ((float)currentLineNumber + 0.5f) * _input.label.lineHeight;
            float boxTolerance = _input.label.lineHeight * 0.35f;

            bool topVisible = _scroll.IsPointVisible(boxCenterPos + boxTolerance);
            bool bottomVisible = _scroll.IsPointVisible(boxCenterPos - boxTolerance);

            if (topVisible && bottomVisible)
                return;

            float normalizedTextY = currentLineNumber <= 0 ? 0 : ((currentLineNumber + 0.5f) * _input.label.lineHeight / _input.label.height);
            normalizedTextY = Mathf.Min(normalizedTextY, 1);

            _scroll.SetDragAmount(0, normalizedTextY, false);
        }
    }
    #endregion
}
