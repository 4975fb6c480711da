/// <summary>
/// A 570x510 dialog with the change-name caption above RenameHeroContent resolved from the IoC
/// container.
/// </summary>
public class RenameHeroDialog : DynamicDialog
{
    public RenameHeroDialog() : base("EmptyDialogWithShading", new Point(570, 510))
    {
    }

    #region Overrides of DynamicControl

    protected override void CreateControls()
    {
        base.CreateControls();

        DialogCaptionControl caption = new DialogCaptionControl(Language.PalaceWarrior_Dialog.Connected_Win_Name_ChangeName);
        AddChild(caption);

        AddChild(IoCSetup.Resolve<RenameHeroContent>());
    }
    #endregion
}
