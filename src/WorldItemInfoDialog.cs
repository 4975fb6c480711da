/*
 * Dialog wrapper that stacks a captioned header and, on a shading background, the item info
 * control between two 22-unit spacers. Each is registered as a compact control in top-to-bottom
 * order.
 */
using EZData;

public class WorldItemInfoDialog : CompactDialog
{
	public WorldItemInfoDialog() : base("EmptyDialogWithShading")
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		AddCompactControl(AddChild(new DialogCaptionControl(Language.Common.Information, null, 570)));

		DynamicControl shading = AddChild(new ModalBackground());

		AddCompactControl(shading.AddChild(new VBorderSpacingControl(22)));
		AddCompactControl(shading.AddChild<WorldItemInfoControl>());
		AddCompactControl(shading.AddChild(new VBottomBorderSpacingControl(22)));
	}
}
