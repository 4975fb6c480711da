/*
 * Dialog frame for writing a wall post. It is sized 570 by 506 by default and adds a caption with
 * a close button, whose text comes from the caption entry. It then places the resolved
 * write-message content.
 */
using EZData;
using static Language;

public class AllianceWallWriteMessageDialog : DynamicDialog
{
    public AllianceWallWriteMessageDialog()
        : base("EmptyDialogWithShading", new Point(570, 506))
    {
    }

    /// <summary>
    /// The caption width matches the dialog width, and the width constructor replaces it.
    /// </summary>
    private readonly int captionWidth = 570;

    public AllianceWallWriteMessageDialog(int width, int height)
        : base("EmptyDialogWithShading", new Point(width, height))
    {
        captionWidth = width;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        DialogCaptionControl captionControl = new DialogCaptionControl(null,null, captionWidth);
        captionControl.Text = Data.Get<string>("caption");
        captionControl.CloseButtonVisible = true;
        AddChild(captionControl);

        AddChild(IoCSetup.Resolve<AllianceWallWriteMessageDialogContent>());
    }
}
