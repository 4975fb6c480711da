/*
 * Edits the clan description in a scrolling multi-line input whose text and button labels are
 * bound through EZData properties. CreateControls fills the bound values from the user's alliance
 * and finds the scroll view, panel, input, label and collider. Each frame, FrameUpdate resizes the
 * input's collider to match the label. When the text outgrows LineCount lines, it asks the parent
 * to update one frame later. Typing at the end of the text keeps the view scrolled to its bottom.
 * Send enforces a 500-character limit and then sends the new description to the server.
 */
using UnityEngine;

public class AllianceChangeDescriptionDialogContent : AllianceChangeInfoControl
{
    /// <summary>
    /// Number of text lines the input shows before scrolling. It sets the collider's minimum height
    /// and the scroll threshold.
    /// </summary>
    public int LineCount = 7;

    private UIInputEx _inputEx;
    private UILabel _label;
    private BoxCollider _collider;
    private UIScrollView _scroll;
    private UIPanel _scrollPanel;

    #region Properties
    private readonly EZData.Property<string> _privateShortMessageProperty = new EZData.Property<string>();
    public EZData.Property<string> ShortMessageProperty
    {
        get { return _privateShortMessageProperty; }
    }
    public string ShortMessage
    {
        get { return ShortMessageProperty.GetValue(); }
        set { ShortMessageProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateMessageInputProperty = new EZData.Property<string>();
    public EZData.Property<string> MessageInputProperty
    {
        get { return _privateMessageInputProperty; }
    }
    public string MessageInput
    {
        get { return MessageInputProperty.GetValue(); }
        set { MessageInputProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateSendButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> SendButtonTextProperty
    {
        get { return _privateSendButtonTextProperty; }
    }
    public string SendButtonText
    {
        get { return SendButtonTextProperty.GetValue(); }
        set { SendButtonTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateCloseButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> CloseButtonTextProperty
    {
        get { return _privateCloseButtonTextProperty; }
    }
    public string CloseButtonText
    {
        get { return CloseButtonTextProperty.GetValue(); }
        set { CloseButtonTextProperty.SetValue(value); }
    }


    public AllianceChangeDescriptionDialogContent() : base("AlliancePanel/AllianceChangeDescriptionDialogContent")
    {
    }

    #endregion

    #region EventHandlers
    public void SendButtonClick()
    {
        // Exactly 500 characters still pass. On a longer text, the alert's close action goes back
        // to this editor with the text untouched, and nothing is sent.
        if (MessageInput.Length > 500)
        {
            PanelManager.OpenAlertDialog(
                Language.Message.Attention,
                Language.Message.MaximumLengthOfMessageNoMoreThan500symbols,
                PanelManager.Back, Language.Common.Close);
            return;
        }

        // The dialog closes right after the request is sent, without waiting for a reply.
        CoreBase.Server.Alliance.ChangeDescription(MessageInput);
        PanelManager.Back();
    }

    public void CloseButtonClick()
    {
        PanelManager.Back();
    }

    private bool IsScrollRequired
    {
        get
        {
            // With a lineHeight of 24 and 7 lines the limit is 168, so a label 192 high needs
            // scrolling and one 168 high does not.
            return _label.height > _label.lineHeight * LineCount;
        }
    }

    #endregion

    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleHeight = IsFlexibleWidth = true;

        ShortMessage = Language.Alliance_PlayerIn_ChangeDescription_Screen.DescriptionOfClanUpTo50Symbols;
        MessageInput = CoreBase.Game.User.Alliance.Description;
        SendButtonText = Language.Common.Apply;
        CloseButtonText = Language.Common.Cancel;

        // Each lookup takes the first matching component under the widget, including inactive
        // ones, so the prefab must hold one of each.
        _scroll = UIWidget.GetComponentsInChildren<UIScrollView>(true)[0];
        _scrollPanel = UIWidget.GetComponentsInChildren<UIPanel>(true)[0];
        _inputEx = UIWidget.GetComponentsInChildren<UIInputEx>(true)[0];
        _inputEx.Changed += new System.EventHandler(ChangedHandler);
        _label = _inputEx.GetComponent<UILabel>();
        _collider = _inputEx.GetComponent<BoxCollider>();
        // Makes the tap area LineCount label-heights tall and shifts its centre down by half of
        // that. This makes it grow downward from the label's top: a label 30 high gives a height
        // of 210 and a centre y of -105.
        _collider.size = new Vector3(_label.width, _label.height * LineCount, 0);
        _collider.center = new Vector3(_collider.center.x, (_label.height * LineCount / 2) * -1, 0);
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();

        // The parent is only updated while the text needs scrolling, since only then does
        // CheckLabel change the collider and anchors.
        if (!CheckLabel())
            return;

        Helper.WaitFrame(1, Parent.Update, UniqueName);
    }

    private bool CheckLabel()
    {
        //hack for colider
        if (_label.height < _label.lineHeight * LineCount)
        {
            if (_collider.size.y < _label.lineHeight * LineCount)
            {
                _collider.size = new Vector3(_label.width, _label.lineHeight * LineCount, 0);
                _collider.center = new Vector3(_collider.center.x, (_collider.size.y / 2) * -1, 0);
            }
            
        }

        // When scrolling, the collider follows the label's full height so the whole text stays
        // tappable, and the scroll panel's anchors are refreshed to the new size.
        if (_label != null && IsScrollRequired)
        {
            _collider.size = new Vector3(_label.width, _label.height, 0);
            _collider.center = new Vector3(_collider.center.x, (_label.height / 2) * -1, 0);
            _scrollPanel.UpdateAnchors();
            return true;
        }

        return false;
    }

    private void ChangedHandler(object sender, System.EventArgs e)
    {
        // Only when the caret is at the end, so editing in the middle does not pull the view away.
        // The bounds are reset first so the new text height counts. The last drag amount of 1 on
        // the vertical axis moves the view to the bottom end.
        if (_inputEx.IsSelectionAtEnd())
        {
            _scroll.ResetBounds();
            _scroll.SetDragAmount(0f, 0f, false);
            _scroll.SetDragAmount(0f, 1f, false);
        }
    }
}
