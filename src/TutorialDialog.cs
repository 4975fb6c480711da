/// <summary>
/// A 570x510 dialog, made topmost in its constructor, whose only content is a TutorialContent.
/// </summary>
public class TutorialDialog : DynamicDialog
{
    public TutorialDialog() : base("EmptyDialogWithShading", new Point(570, 510))
    {
        Topmost = true;
    }

    #region Overrides of DynamicControl

    protected override void CreateControls()
    {
        base.CreateControls();

        AddChild<TutorialContent>();
    }

    #endregion
}
