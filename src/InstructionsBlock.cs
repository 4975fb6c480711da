/*
 * A static instructions block. The bound Title and InstructionText properties are filled from the
 * promo-code localization strings once, in the constructor, before the prefab controls are
 * created. CreateControls adds nothing beyond the base behaviour.
 */
using EZData;
using Braredex.Vikings.Server.API;

[Dynamic("Promocode/InstructionsBlock")]
public class InstructionsBlock : DynamicControl
{
	private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();
	public Property<string> TitleProperty
	{
		get { return _privateTitleProperty; }
	}

	public string Title
	{
		get { return TitleProperty.GetValue(); }
		set { TitleProperty.SetValue(value); }
	}

	private readonly EZData.Property<string> _privateInstructionTextProperty = new EZData.Property<string>();
	public Property<string> InstructionTextProperty
	{
		get { return _privateInstructionTextProperty; }
	}

	public string InstructionText
	{
		get { return InstructionTextProperty.GetValue(); }
		set { InstructionTextProperty.SetValue(value); }
	}

	public InstructionsBlock()
		: base("Promocode/InstructionsBlock")
	{
		// Set in the constructor, so the bound values exist before CreateControls runs.
		Title = Language.PromoCode.ActivationPromoCodeInstructions;
		InstructionText = Language.PromoCode.ActivationPromoCodeInstructions_Text;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
	}
}
