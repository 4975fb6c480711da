/*
 * Tab for creating an alliance: a scrolled menu control, with a confirm block placed below the
 * scroll rather than inside it and linked to the menu through SetMenuControl. The spacing and
 * top-border hooks are virtual so subclasses can change the frame; TopBorder adds nothing here.
 */
using UnityEngine;

public class CreateAllianceTabControl : DynamicControl
{

	public CreateAllianceTabControl() : base("EmptyControlWithBackgroundAndSpace")
	{
		
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;
		TopBorder();
		AddTopSpacing();

		Scroll scroll = AddChild<Scroll>();
		AddBottomSpacing();

		CreateAllianceMenuControl menuControl = new CreateAllianceMenuControl();
		scroll.AddChild(menuControl);
		CreateAllianceConfirmBlock confirmBlock = new CreateAllianceConfirmBlock();
		confirmBlock.SetMenuControl(menuControl);
		AddChild(confirmBlock);
	}

	protected virtual void AddTopSpacing()
	{
		AddChild(new VBorderSpacingControl(15));
	}

	protected virtual void AddBottomSpacing()
	{
		AddChild(new VBorderSpacingControl(15));
	}

	protected virtual void TopBorder()
	{
	}
}
