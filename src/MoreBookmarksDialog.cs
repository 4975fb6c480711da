/// <summary>
/// A 570x510 dialog that, on creation, adds a caption with the deblock-slot title and then a new
/// MoreBookmarksContent below it.
/// </summary>
public class MoreBookmarksDialog : DynamicDialog
{
    public MoreBookmarksDialog() : base("EmptyDialogWithShading", new Point(570, 510))
    {
    }

    #region Overrides of DynamicDialog

    protected override void CreateControls()
    {
        base.CreateControls();

        DialogCaptionControl caption = new DialogCaptionControl(Language.OnslaughtMoreDetailed_Dialog.Connected_Win_Name_DeblockSlot);
        AddChild(caption);

        MoreBookmarksContent content = new MoreBookmarksContent();
        AddChild(content);
    }

    #endregion
}
