/// <summary>
/// Dialog opened after a Facebook login. It holds a caption, then a modal background that stacks
/// the logged-in block between vertical spacers of 15 and 11, each registered with
/// AddCompactControl.
/// </summary>
internal class MeetPlayerFBLoggedInPanel : CompactDialog
{
	public MeetPlayerFBLoggedInPanel() : base("EmptyDialogWithShading")
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		base.AddCompactControl(base.AddChild(new DialogCaptionControl(Language.AcquaintanceWithPlayer_Dialog.Win_Name, null, 570), -1));
		DynamicControl child = base.AddChild(new ModalBackground(), -1);
		base.AddCompactControl(child.AddChild(new VBorderSpacingControl(15), -1));
		base.AddCompactControl(child.AddChild(new MeetPlayerFBLoggedInBlock(), -1));
		base.AddCompactControl(child.AddChild(new VBorderSpacingControl(11), -1));
	}
}
