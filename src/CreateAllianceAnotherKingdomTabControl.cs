/*
 * Tab content that stacks a 15-unit spacer, a scroll holding the create-in-another-kingdom
 * control, and another 15-unit spacer, filling all available space.
 */
using UnityEngine;

public class CreateAllianceAnotherKingdomTabControl : DynamicControl
{
	public CreateAllianceAnotherKingdomTabControl() : base("EmptyControlWithBackground")
	{

	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;
		AddChild(new VBorderSpacingControl(15));
		
		AllianceCreateInAnotherKingdomControl scroll = AddChild<Scroll>().AddChild<AllianceCreateInAnotherKingdomControl>();

		AddChild(new VBorderSpacingControl(15));
	}
}
