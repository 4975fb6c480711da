/*
 * List row for one private dialog. It shows the correspondent's avatar and name, the last message
 * text and its direction, a local time stamp and the unread flag.
 */
using Data;

public class PrivateMailListItem : MailListItem
{
    public DialogMailData DialogMail
    {
        get
        {
            return this.Mail as DialogMailData;
        }
    }

    public PrivateMailListItem (MailData mail) : base(mail, "Mail/Private/ListItem")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        this.InitAvatar(this.Mail.User.Photo);
    }

    /// <summary>
    /// If this dialog is the one open in PrivateMailDialog, the incoming update arrives already
    /// read. The message count is set to the row's own count plus one, so 7 becomes 8, before the
    /// update is copied into the stored mail and the base refreshes the row.
    /// </summary>
    public override void UpdateMail(MailData mail)
    {
        MailManager mailManager = CoreBase.Game.MailManager;
        if (mailManager.OpenedDialogGroup == Braredex.Vikings.Server.API.MailGroup.Dialog &&
            mailManager.OpenedDialogKey == this.Mail.Key)
        {
            mail.Unread = false;
        }
        DialogMailData data = mail as DialogMailData;
        data.MessageCount = this.DialogMail.MessageCount + 1;
        this.Mail.Update(mail);
        base.UpdateMail(mail);
    }

    protected override void UpdateData ()
    {
        this.Nickname = DataHelper.GetUserName(Mail.User);

        if (UnityEngine.Application.isEditor)
        {
            // In the editor the user id is appended to the name, for example "Name (42)".
            Nickname += " (" + Mail.User.Id + ")";
        }

        this.IsInMessage = this.DialogMail.Message.Direction == MailDirection.In;
        this.LastMessage = this.DialogMail.Message.Message;
        this.DateTimeText = string.Format("{0:HH}:{0:mm} {0:dd}/{0:MM}/{0:yyyy}", this.Mail.Date.ToLocalTime());
        this.Unread = this.Mail.Unread;
    }

    public void AvatarClick()
    {
    }
}
