using EZData;
using static Language;

public class AllianceWallWriteMessageDialog : DynamicDialog
{
    public AllianceWallWriteMessageDialog()
        : base("EmptyDialogWithShading", new Point(570, 506))
    {
    }

    public AllianceWallWriteMessageDialog(int width, int height)
        : base("EmptyDialogWithShading", new Point(width, height))
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        DialogCaptionControl captionControl = new DialogCaptionControl(null,null, 570);
        captionControl.Text = Data.Get<string>("caption");
        captionControl.CloseButtonVisible = true;
        AddChild(captionControl);

        AddChild(IoCSetup.Resolve<AllianceWallWriteMessageDialogContent>());
    }
}
