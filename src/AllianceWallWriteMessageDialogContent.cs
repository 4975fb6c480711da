/*
 * Form for posting a message to an alliance wall. SendButtonClick checks the input and, only if
 * every check passes, sends it to the alliance id found in the panel data and closes the dialog.
 * CreateControls fills in the length hint, clears the input and sets the button labels.
 */
using EZData;
using static Language;
using Helper = Client.Utils.Helper;

public class AllianceWallWriteMessageDialogContent : DynamicControl
{
    private readonly EZData.Property<string> _privateShortMessageProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateMessageInputProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateSendButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateCloseButtonTextProperty = new EZData.Property<string>();

    public AllianceWallWriteMessageDialogContent()
        : base("AlliancePanel/AllianceWallWriteMessageDialog")
    {
    }

    public EZData.Property<string> ShortMessageProperty
    {
        get { return _privateShortMessageProperty; }
    }

    public string ShortMessage
    {
        get { return ShortMessageProperty.GetValue(); }
        set { ShortMessageProperty.SetValue(value); }
    }

    public EZData.Property<string> MessageInputProperty
    {
        get { return _privateMessageInputProperty; }
    }

    public string MessageInput
    {
        get { return MessageInputProperty.GetValue(); }
        set { MessageInputProperty.SetValue(value); }
    }

    public EZData.Property<string> SendButtonTextProperty
    {
        get { return _privateSendButtonTextProperty; }
    }

    public string SendButtonText
    {
        get { return SendButtonTextProperty.GetValue(); }
        set { SendButtonTextProperty.SetValue(value); }
    }

    public EZData.Property<string> CloseButtonTextProperty
    {
        get { return _privateCloseButtonTextProperty; }
    }

    public string CloseButtonText
    {
        get { return CloseButtonTextProperty.GetValue(); }
        set { CloseButtonTextProperty.SetValue(value); }
    }

    /// <summary>
    /// The checks run in order and stop at the first failure with an alert: empty, over 150
    /// characters, whitespace only, then any unacceptable character. Example: three spaces pass the
    /// first two checks but trim to empty and are rejected.
    /// </summary>
    public void SendButtonClick()
    {
        if (MessageInput.Length == 0)
        {
            PanelManager.OpenAlertDialog(
                Message.Attention,
                Message.EnterTextOfMessage,
                () => PanelManager.Back(),
                Common.Close);

            return;
        }

        if (MessageInput.Length > 150)
        {
            PanelManager.OpenAlertDialog(
                Message.Attention,
                string.Format(Alliance_PlayerIn_Dialog.MaxLengthOfMessage150Symbols, 150),
                () => PanelManager.Back(),
                Common.Close);

            return;
        }

        string trimMessage = MessageInput;
        if (string.IsNullOrEmpty(trimMessage.Trim()))
        {
            PanelManager.OpenAlertDialog(
                Message.Attention,
                Message.EnterTextOfMessage,
                () => PanelManager.Back(),
                Common.Close);

            return;
        }

        // Each character is tested with the shared text helper, and a single bad character rejects
        // the whole message.
        for (int i = 0; i < MessageInput.Length; i++)
        {
            char c = MessageInput[i];

            if (!Helper.IsAcceptableSymbolForText(c))
            {
                PanelManager.OpenAlertDialog(Message.Attention, Message.YouEnteredInvalidSymbol, PanelManager.Back, Common.Close);
                return;
            }
        }

        SoundManager.Instance.PlaySoundByName("click_base");
        int allianceId = Data.Get<int>("allianceId");
        CoreBase.Server.Alliance.WallAddMessage(allianceId, MessageInput);

        // The list is requested here only when the writer has no alliance, has alliance id 0, or
        // belongs to an alliance other than the target wall's.
        if (CoreBase.Game.User.Alliance == null || CoreBase.Game.User.Alliance.Id == 0 || CoreBase.Game.User.Alliance.Id != allianceId)
        {
            CoreBase.Server.Alliance.WallList(allianceId);
        }

        // Closes the dialog right after the send request, without waiting for a reply.
        PanelManager.Back();
    }

    public void CloseButtonClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        SetShortMessage();
        
        // The input starts as an empty string, so the length checks in SendButtonClick have a
        // string to read.
        MessageInput = string.Empty;
        SendButtonText = Common.Send;
        CloseButtonText = Common.Cancel;
    }

    protected virtual void SetShortMessage()
    {
        // The limit 150 is wrapped in its own NGUI color tag and inserted into the hint text,
        // which is wrapped in a second color tag. Each [-] closes one color.
        string yellowTextBegin = string.Format("[fff5bb]{0}[-]", 150);
        ShortMessage = string.Format("[dca563]" + Alliance_PlayerIn_Dialog.MaxLengthOfMessage150Symbols + "[-]",
                                  yellowTextBegin);
    }
}
