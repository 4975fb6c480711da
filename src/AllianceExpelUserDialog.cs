/*
 * Shaded dialog, 570 by 500 by default, with a non-closable "Attention" caption above expel-user
 * content resolved from the IoC container. The second constructor takes an explicit width and
 * height.
 */
using Data;
using Braredex.Vikings.Server.API;

public class AllianceExpelUserDialog : DynamicDialog
{
	public AllianceExpelUserDialog() : base("EmptyDialogWithShading", new Point(0x23a, 0x1f4, 0))
	{
	}

	public AllianceExpelUserDialog(int width, int height) : base("EmptyDialogWithShading", new Point(width, height, 0))
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		DialogCaptionControl dialogCaptionControl = new DialogCaptionControl(null, null, 0x23a)
		{
			Text = Language.Message.Attention,
			CloseButtonVisible = false
		};
		base.AddChild(dialogCaptionControl, -1);
		base.AddChild(IoCSetup.Resolve<AllianceExpelUserDialogContent>(new object[0]), -1);
	}
}
