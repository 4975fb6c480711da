/// <summary>
/// Shows a shaded 560x575 building-removal dialog: a caption above a DeleteBuidingContainer
/// resolved from the IoC container.
/// </summary>
public class DeleteBuildingDialog : DynamicDialog
{
    public DeleteBuildingDialog() : base("EmptyDialogWithShading", new Point(560, 575)) {}

    protected override void CreateControls()
    {
        base.CreateControls();

        DialogCaptionControl captionControl = new DialogCaptionControl(Language.BuildingInfo.BuildingRemoval);
        AddChild(captionControl);

        AddChild(IoCSetup.Resolve<DeleteBuidingContainer>());
    }
}
