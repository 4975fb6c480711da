/*
 * Wraps the new-slots content in a shaded dialog. The "isAnimation" flag is read once and then
 * reset to false in the same data, so a rebuild from that data shows the static variant; Clean
 * also cleans the content.
 */
using UnityEngine;

public class HeroSetNewSlotsOpenedDialog : DynamicDialog
{
	public HeroSetNewSlotsOpenedDialog() : base("EmptyDialogWithShading")
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		var isAnamation = this.Data.Get<bool>("isAnimation");
		_content = (HeroSetNewSlotsOpenedDialogContent)AddChild(new HeroSetNewSlotsOpenedDialogContent(isAnamation));
		this.Data.Set("isAnimation", false);
	}

	public override void Clean()
	{
		base.Clean();
		_content.Clean();
	}

	#region Private fields

	private HeroSetNewSlotsOpenedDialogContent _content;
	#endregion
}
