/// <summary>
/// A fixed-size shaded dialog, 568 by 584 unless a size is given, with a caption from the dialog
/// data key "caption". The clan name and tag editor content is resolved from the IoC container.
/// </summary>
public class AllianceChangeNameDialog : DynamicDialog
{
    public AllianceChangeNameDialog() : base("EmptyDialogWithShading", new Point(568, 584))
    {
    }

    public AllianceChangeNameDialog(int width, int height) : base("EmptyDialogWithShading", new Point(width, height))
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        DialogCaptionControl caption = new DialogCaptionControl(width: 570);
        caption.Text = Data.Get<string>("caption");
        caption.CloseButtonVisible = true;
        AddChild(caption);

        AddChild(IoCSetup.Resolve<AllianceChangeNameDialogContent>());
    }
}
