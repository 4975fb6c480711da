/// <summary>
/// Builds a go-to-coordinates dialog. A caption control and a SpacingControl(0, 2) sit directly on
/// the dialog. An alert background then holds top spacing, the container-resolved GoToPositionBlock
/// and bottom spacing, each registered through AddCompactControl.
/// </summary>
public class GoToPositionDialog : CompactDialog
{
    public GoToPositionDialog() : base("EmptyDialogWithShading")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddCompactControl(AddChild(new GoToPositionCaptionControl()));
        AddCompactControl(AddChild(new SpacingControl(0, 2)));

        DynamicControl backgroundControl = AddChild(new AlertBackgroundControl());

        AddCompactControl(backgroundControl.AddChild(new VBorderSpacingControl(11)));

        AddCompactControl(backgroundControl.AddChild(IoCSetup.Resolve<GoToPositionBlock>()));

        AddCompactControl(backgroundControl.AddChild(new VBottomBorderSpacingControl(12)));
    }
}
