/// <summary>
/// Shaded dialog with a fixed conditions-of-onslaught caption 570 wide, followed by content from
/// the virtual AddContent; the protected constructor lets derived dialogs choose another prefab and
/// point.
/// </summary>
public class AssaultRequirementsDialog : DynamicDialog
{
    protected AssaultRequirementsDialog(string prefab, Point p) :
        base(prefab, p)
    {
    }

    public AssaultRequirementsDialog() :
        this("EmptyDialogWithShading", null)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        const int captionWidth = 570;
        var caption = new DialogCaptionControl(Language.Message.ConditionsOfOnslaught, null, captionWidth);

        AddChild(caption);
        AddContent();
    }

    protected virtual void AddContent()
    {
        var content = new AssaultRequirementsContent();
        AddChild(content);
    }
}
