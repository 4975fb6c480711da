/*
 * Mail tab content for private dialogs. It builds a PrivateMailList whose visibility changes
 * toggle the full border, and it builds a PrivateMailDialog only when a mail is selected.
 */
using Data;

public class PrivateMailContent : MailContent
{
    public PrivateMailContent(TabControl tab) : base(tab)
    {
    }

    protected override void CreateList()
    {
        this._list = this.AddChild<PrivateMailList>();
        this._list.MailControlVisibilityChanged += setFullBorderVisible;
    }

    public override void Clean()
    {
        this._list.MailControlVisibilityChanged -= this.setFullBorderVisible;

        base.Clean();
    }

    protected override void CreateDialog()
    {
        // With no selected mail, no dialog is created and the base step is skipped.
        if (this._current == null)
        {
            return;
        }
        this._dialog = this.AddChild<PrivateMailDialog>();
        base.CreateDialog();
    }
}
