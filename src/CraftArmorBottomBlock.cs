/*
 * Builds the lower part of an armor crafting view. It resolves an improvement block for the armor
 * through the IoC container, then stacks it between two 15-unit spacers. It also forwards
 * selected-material updates to that block.
 */
using System.Collections.Generic;

public class CraftArmorBottomBlock : VerticalDynamicContent
{
	protected CraftArmorImproveBlock _improveBlock;

	private readonly DictionaryInfo.Armor _armor;

	public CraftArmorBottomBlock(DictionaryInfo.Armor armor)
		: base("EmptyControlWithBackground", 768)
	{
		_armor = armor;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// The block is resolved before the add steps because AddBottomBlock adds _improveBlock.
		// UpdatePercentage also relies on it, so it can only be called after CreateControls has
		// run.
		_improveBlock = IoCSetup.Resolve<CraftArmorImproveBlock>(_armor);
		AddUpSpacing();
		AddBottomBlock();
		AddBottomSpacing();
		Update();
	}

	protected virtual void AddBottomBlock()
	{
		AddChild(_improveBlock);
	}

	protected virtual void AddUpSpacing()
	{
		AddChild(new VBorderSpacingControl(15));
	}

	protected virtual void AddBottomSpacing()
	{
		AddChild(new VBorderSpacingControl(15));
	}

	public void UpdatePercentage(Dictionary<MaterialSlot, CraftSelectedMaterial> selectedMaterials)
	{
		_improveBlock.UpdatePercentage(selectedMaterials);
	}
}
