/// <summary>
/// Builds a topmost, shaded dialog: a caption with its close button hidden, then a background
/// holding the maintenance content, a border spacer and a bottom spacer. The content is resolved
/// through the container, and every child is registered for compact layout.
/// </summary>
public class MaintenanceDialog : CompactDialog
{
	public MaintenanceDialog() : base("EmptyDialogWithShading")
	{
		this.Topmost = true;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		DialogCaptionControl item = new DialogCaptionControl(LanguageDefaults.Maintenance.Caption, null, 570);
		this.AddCompactControl(this.AddChild(item, -1));
		item.CloseButtonVisible = false;
		DynamicControl dynamicControl = this.AddChild(new AlertBackgroundControl(19), -1);
		this.AddCompactControl(dynamicControl.AddChild(IoCSetup.Resolve<MaintenanceContent>(new object[0]), -1));
		this.AddCompactControl(dynamicControl.AddChild(new VBorderSpacingControl(13), -1));
		this.AddCompactControl(dynamicControl.AddChild(new VBottomBorderSpacingControl(12), -1));
	}
}
