/// <summary>
/// A fixed-size shaded dialog, 568 by 587 unless a size is given. It shows a caption with a close
/// button, taken from the dialog data key "caption", above the clan description editor content.
/// </summary>
public class AllianceChangeDescriptionDialog : DynamicDialog
{
    public AllianceChangeDescriptionDialog() : base("EmptyDialogWithShading", new Point(568, 587))
    {
    }

    public AllianceChangeDescriptionDialog(int width, int height) : base("EmptyDialogWithShading", new Point(width, height))
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        DialogCaptionControl caption = new DialogCaptionControl(width: 570);
        caption.Text = Data.Get<string>("caption");
        caption.CloseButtonVisible = true;
        AddChild(caption);

        AddChild(new AllianceChangeDescriptionDialogContent());
    }
}
