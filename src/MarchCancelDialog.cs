/// <summary>
/// A dialog for the march stored under the "march" data key. On a background it stacks a status
/// block, the item-based cancel block and the return block, separated by spacers. The cancel block
/// is resolved through the container with the march as its argument, and every child is registered
/// for compact layout.
/// </summary>
public class MarchCancelDialog : CompactDialog
{
	public MarchCancelDialog() : base(null)
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		DialogCaptionControl item = new DialogCaptionControl(Language.CommandCenter_Dialog.Connected_Win_Name_CancelMarch, null, 570);
		this.AddCompactControl(this.AddChild(item, -1));
		DynamicControl dynamicControl = this.AddChild(new AlertBackgroundControl(), -1);
		Data.MarchData data = this.Data.Get<Data.MarchData>("march");
		this.AddCompactControl(dynamicControl.AddChild(new VBorderSpacingControl(14), -1));
		this.AddCompactControl(dynamicControl.AddChild(new MarchCancelStatusBlock(data), -1));
		this.AddCompactControl(dynamicControl.AddChild(new VBorderSpacingControl(4), -1));
		this.AddCompactControl(dynamicControl.AddChild(IoCSetup.Resolve<MarchCancelCancelBlock>(new object[]
		{
			data
		}), -1));
		this.AddCompactControl(dynamicControl.AddChild(new MarchCancelReturnBlock(data), -1));
		this.AddCompactControl(dynamicControl.AddChild(new VBottomBorderSpacingControl(14), -1));
	}
}
