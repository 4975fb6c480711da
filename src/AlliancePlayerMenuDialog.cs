/*
 * Shaded dialog that stacks a caption bar, titled from the "caption" panel value and with a close
 * button, above content resolved through IoCSetup.
 */
using UnityEngine;

public class AlliancePlayerMenuDialog : DynamicDialog
{
	#region Constructor

	public AlliancePlayerMenuDialog()
		:base ("EmptyDialogWithShading")
	{

	}

	#endregion
	protected override void CreateControls()
	{
		base.CreateControls();
		DialogCaptionControl dialogCaptionControl = new DialogCaptionControl(null, null, 570);
		dialogCaptionControl.Text = Data.Get<string>("caption");
		dialogCaptionControl.CloseButtonVisible = true;
		AddChild(dialogCaptionControl);
		AddChild(IoCSetup.Resolve<AlliancePlayerMenuDialogContent>());
	}
}
