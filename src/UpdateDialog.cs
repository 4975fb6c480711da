/// <summary>
/// A topmost, shaded update dialog laid out like the maintenance dialog but holding resolved
/// UpdateContent. CreateControls sets the static IsOpened, which either UpdateContent button
/// clears. IsNotUpdateClicked records a decline, and both flags are shared by every instance.
/// </summary>
public class UpdateDialog : CompactDialog
{
	public static bool IsNotUpdateClicked;

	public static bool IsOpened = false;

	public UpdateDialog() : base("EmptyDialogWithShading")
	{
		this.Topmost = true;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		UpdateDialog.IsOpened = true;
		DialogCaptionControl item = new DialogCaptionControl(LanguageDefaults.Update.Caption, null, 570);
		this.AddCompactControl(this.AddChild(item, -1));
		item.CloseButtonVisible = false;
		DynamicControl dynamicControl = this.AddChild(new AlertBackgroundControl(19), -1);
		this.AddCompactControl(dynamicControl.AddChild(IoCSetup.Resolve<UpdateContent>(new object[0]), -1));
		this.AddCompactControl(dynamicControl.AddChild(new VBorderSpacingControl(13), -1));
		this.AddCompactControl(dynamicControl.AddChild(new VBottomBorderSpacingControl(12), -1));
	}
}
