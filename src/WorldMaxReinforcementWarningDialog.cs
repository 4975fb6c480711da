/// <summary>
/// Builds a warning dialog with an Attention caption followed by whatever AddContent adds. The
/// default AddContent reads the int stored under "count" in the panel data, 0 if absent, and adds a
/// WorldMaxReinforcementWarningControl for it. Subclasses can override it or pass their own prefab
/// and point.
/// </summary>
public class WorldMaxReinforcementWarningDialog : DynamicDialog
{
    protected WorldMaxReinforcementWarningDialog(string prefab, Point p) : base(prefab, p)
    {
    }

    public WorldMaxReinforcementWarningDialog() : this("EmptyDialogWithShading", null)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        DialogCaptionControl dialogCaption = new DialogCaptionControl(Language.Message.Attention);
        AddChild(dialogCaption);

        AddContent();
    }

    protected virtual void AddContent()
    {
        int count = Data.Get<int>("count");

        WorldMaxReinforcementWarningControl warningContent = new WorldMaxReinforcementWarningControl(count);
        AddChild(warningContent);
    }
}
