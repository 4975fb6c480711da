/*
 * Shows one private conversation: a message list plus an input field that sends text to the
 * dialog's user and can insert bookmarked map points. While the dialog is open, it records the
 * dialog group and key on the mail manager. List items compare against these values to treat
 * incoming updates as read, and Clean clears the key.
 */
using Data;
using EZData;


public class PrivateMailDialog : MailDialog
{
    #region Memb
    private MailInputFieldControl _input;
    #endregion Memb

    public PrivateMailDialog() : base("EmptyControl")
    {
    }

    private DialogMailData Mail
    {
        get
        {
            return MailData as DialogMailData;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        var game = CoreBase.Game;
        var manager = game.MailManager;
        // PrivateMailListItem.UpdateMail compares against these two values to mark updates to this
        // open dialog as read.
        manager.OpenedDialogGroup = Braredex.Vikings.Server.API.MailGroup.Dialog;
        manager.OpenedDialogKey = Mail.Key;

        this.AddChild(IoCSetup.Resolve<PrivateMailMessageList>());

        this._input = IoCSetup.Resolve<MailInputFieldControl>();
        this.AddChild(this._input);
        this._input.AddMarkClicked += AddMarkClickedHandler;
        this._input.Clicked += SendMessageHandler;

        // Bookmark picks come back through the mail manager after AddMarkClickedHandler opens the
        // bookmarks panel, and are then inserted into the input.
        CoreBase.Game.MailManager.BookmarkSelected += BookmarkSelectedHandler;
    }

    public override void Clean()
    {
        if (this._input != null)
        {
            this._input.AddMarkClicked -= this.AddMarkClickedHandler;
            this._input.Clicked -= this.SendMessageHandler;
        }

        CoreBase.Game.MailManager.BookmarkSelected -= BookmarkSelectedHandler;

        base.Clean();
        var game = CoreBase.Game;
        var manager = game.MailManager;
        manager.OpenedDialogGroup = Braredex.Vikings.Server.API.MailGroup.Dialog;
        // Clearing the key stops list items from marking this dialog's later updates as read.
        manager.OpenedDialogKey = string.Empty;
    }

    public override void UpdateMail()
    {
        PanelCaption = DataHelper.GetUserName(MailData.User);
    }

    private void SendMessageHandler(string msg)
    {
        // Null or empty text is dropped without a server call; otherwise the text goes to the
        // dialog's user with an empty second argument.
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }

        int toUserId = this.Mail.User.Id;
        string str = msg;
        CoreBase.Server.Mail.SendMessage(toUserId, string.Empty, str);
    }

    private void AddMarkClickedHandler()
    {
        KeyboardWrapper.Instance.Hide();
        PanelManager.OpenBookmarksPanel(true, false);
    }

    private void BookmarkSelectedHandler(Point bookmarkPosition)
    {
        this._input.AddMark(bookmarkPosition);
    }
}
