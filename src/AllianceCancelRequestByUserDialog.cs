/*
 * Builds a shaded dialog with a closable caption read from the "caption" data entry, followed by
 * the cancel-request content. The parameterless constructor uses a default size of 568 by 488.
 */
using Data;
using Braredex.Vikings.Server.API;

public class AllianceCancelRequestByUserDialog : DynamicDialog
{
	public AllianceCancelRequestByUserDialog() : base("EmptyDialogWithShading", new Point(0x238, 0x1e8, 0))
	{
	}

	public AllianceCancelRequestByUserDialog(int width, int height) : base("EmptyDialogWithShading", new Point(width, height, 0))
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		DialogCaptionControl dialogCaptionControl = new DialogCaptionControl(null, null, 0x23a)
		{
			Text = this.Data.Get<string>("caption"),
			CloseButtonVisible = true
		};
		base.AddChild(dialogCaptionControl, -1);
		base.AddChild(new AllianceCancelRequestByUserDialogContent(), -1);
	}
}
