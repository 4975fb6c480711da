/*
 * Loads and shows the messages of one private dialog, paging backwards from the newest. The data
 * supplies either a dialog mail, which gives a key and a message count, or only user statistics;
 * in the second case the dialog is requested by user id. Older pages are inserted above the
 * earliest message shown, behind a load-more control. Live dialog updates for this conversation
 * are appended at the end and marked read on the server.
 */
using Data;
using UnityEngine;

public class PrivateMailMessageList : DynamicControl
{
    #region Memb
    /// <summary>
    /// Index of the oldest message already requested; pages are taken from below it until it
    /// reaches zero.
    /// </summary>
    private int _currentStartIndex;
    /// <summary>
    /// Earliest message block shown so far; each newly loaded message is inserted before it.
    /// </summary>
    private DynamicControl _lastMessage;
    private string _dialogKey = string.Empty;
    protected MailLoadMore _loadMore;
    protected ListBox _listBox;
    private UserData _userData;
    #endregion Memb

    public PrivateMailMessageList() : base(null)
    {
    }

    private DialogMailData Mail
    {
        get
        {
            return this.Data != null ? this.Data.Get<DialogMailData>("mail") : null;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        this.IsFlexibleWidth = this.IsFlexibleHeight = true;

        UserStatistic statistic = this.GetData<UserStatistic>("user");
        // Statistics in the data take priority for the correspondent; otherwise the dialog mail
        // must be present.
        this._userData = statistic != null ? statistic.User : this.Mail.User;

        MailBackgroundControl bg = this.AddChild<MailBackgroundControl>();
        this._listBox = bg.AddChild<ListBox>();
        _listBox.ListDirection = UIListBox.ListDirection.BottomToTop;
        this.AddBottomSpacing(bg);

        CoreBase.Server.Mail.DialogLoad += this.DialogLoadHandler;
        CoreBase.Server.Mail.DialogUpdate += this.DialogUpdateHandler;


        if (this.Mail != null)
        {
            // Starting at the total count means the first request fetches the newest page.
            this._currentStartIndex = this.Mail.MessageCount;
            this._dialogKey = this.Mail.Key;
        }
        else
        {
            this._currentStartIndex = 0;
        }

        this.RequestMore();
    }

    protected virtual void AddBottomSpacing(DynamicControl bg)
    {
        bg.AddChild(new VBottomBorderSpacingControl(12));
    }

    protected virtual void AddLoadMoreControll()
    {
        this._loadMore = this._listBox.AddChild<MailLoadMore>();
    }

    protected virtual int MessagePageSize()
    {
        return 10;
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Server.Mail.DialogLoad -= this.DialogLoadHandler;
        CoreBase.Server.Mail.DialogUpdate -= this.DialogUpdateHandler;
    }

    /// <summary>
    /// Example with 23 messages and a page size of 10: the requests are start 13 count 10, then
    /// start 3 count 10, then start 0 count 3, after which the page size is 0 and nothing is sent.
    /// Without a key the user's dialog is loaded by id, and no load-more control is created here.
    /// </summary>
    private void RequestMore()
    {
        if (string.IsNullOrEmpty(this._dialogKey))
        {
            CoreBase.Server.Mail.LoadUserDialog(this._userData.Id, this.MessagePageSize());
        }
        else
        {
            var pageSize = Mathf.Min(this.MessagePageSize(), this._currentStartIndex);
            if (pageSize <= 0)
            {
                return;
            }
            CoreBase.Server.Mail.LoadDialog(Braredex.Vikings.Server.API.MailGroup.Dialog,
            this._dialogKey,
            this._currentStartIndex -
            pageSize,
            pageSize);
            this._currentStartIndex -= pageSize;
            // Forces the load-more control to exist even for the last page, so it can show the
            // waiting state until the reply arrives.
            this.UpdateLoadMore(true);
            this._loadMore.IsWaiting = true;
        }
    }

    private void UpdateLoadMore(bool forceCreate = false)
    {
        // Shows the control while older messages remain or when forced, and removes it once the
        // index reaches zero; repeated calls do not create a second control.
        if (this._currentStartIndex > 0 || forceCreate)
        {
            if (this._loadMore != null)
            {
                return;
            }

            this.AddLoadMoreControll();
            this._loadMore.Clicked += LoadMoreHandler;
        }
        else
        {
            if (this._loadMore == null)
            {
                return;
            }

            this._loadMore.Clean();
            this._loadMore = null;
        }
    }

    private void LoadMoreHandler()
    {
        // DialogLoadHandler unsubscribes itself on each reply, so each further page needs a new
        // subscription.
        CoreBase.Server.Mail.DialogLoad += this.DialogLoadHandler;
        this.RequestMore();
    }

    protected virtual DynamicControl AddMessagesSeparator(DynamicControl insertBefore)
    {
        return insertBefore;
    }

    private void DialogLoadHandler(MailDialogLoadData data)
    {
        CoreBase.Server.Mail.DialogLoad -= this.DialogLoadHandler;

        if (!this.IsCreated)
        {
            return;
        }
        this.LockUpdate(true);
        // Each message goes before the one added just before it, so the list box holds data.List
        // in reverse order; subclasses can place a separator between neighbours through
        // AddMessagesSeparator.
        foreach (MailMessageData msg in data.List)
        {
            DynamicControl insertBefore = this._lastMessage;
            if (this._lastMessage != null)
            {
                insertBefore = this.AddMessagesSeparator(this._lastMessage);
            }
            var newMessage = new MailMessageBlock(msg, this._userData);

            this._listBox.AddChild(newMessage, insertBefore);
            this._lastMessage = newMessage;
        }
        this.UpdateLoadMore();

        if (this._loadMore != null)
        {
            this._loadMore.IsWaiting = false;
        }
        this.LockUpdate(false);
    }

    private void DialogUpdateHandler(MailDialogEventData data)
    {

        if (!this.IsCreated)
        {
            return;
        }
        this.LockUpdate(true);
        // Only updates for this conversation count: they are matched by key when a dialog mail is
        // known, and otherwise by the correspondent's user id.
        foreach (DialogMailData mail in data.List)
        {
            if (this.Mail != null)
            {
                if (mail.Key != this.Mail.Key)
                {
                    continue;
                }
            }
            else
            {
                if (this._userData.Id != mail.User.Id)
                {
                    continue;
                }
            }
            this.AddMessagesSeparator(null);
            var newMessage = new MailMessageBlock(mail.Message, mail.User);
            this._listBox.AddChild(newMessage);

            // The message is displayed while the dialog is open, so the server is told it has been
            // read.
            CoreBase.Server.Mail.MarkRead(Braredex.Vikings.Server.API.MailGroup.Dialog, mail.Key);
        }
        this.UpdateLoadMore();

        this.LockUpdate(false);
    }
}
