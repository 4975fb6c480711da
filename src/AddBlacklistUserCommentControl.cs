/*
 * Block variant of the comment dialog: saving puts the user from the panel data on the server's
 * black list with the typed comment and plays a block sound. It then resets the fields and goes
 * back.
 */
using static Language;

public class AddBlacklistUserCommentControl : AddContactUserCommentControl
{
    #region Override Members

    public override void SaveClick()
    {
        var user = this.Data.Get<Data.UserData>("user");

        CoreBase.Server.BlackList.AddBlackuser(user.Id, DataHelper.GetUserName(user), this.CommentText, user.Photo);
        SoundManager.Instance.PlaySoundByName("block_contact_alert", false, string.Empty);
        this.UpdateControls();
        PanelManager.Back();
    }

    protected override string GetSaveButtonText()
    {
        return Common.Block;
    }

    #endregion
}
