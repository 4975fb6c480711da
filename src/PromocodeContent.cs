/// <summary>
/// Builds the promo-code window body and plays the "promo_window" sound. It stacks a 20-unit
/// spacer, the instructions block, a 10-unit spacer and the entry block, in that order.
/// </summary>
public class PromocodeContent : DynamicControl
{
	InstructionsBlock _instructions;
	EnterPromocodeBlock _enterPromoBlock;

	public PromocodeContent() : base(null)
	{}

	protected override void CreateControls()
	{
		base.CreateControls();

		SoundManager.Instance.PlaySoundByName("promo_window", string.Empty); 

        AddChild(new VBorderSpacingControl(20));

		_instructions = new InstructionsBlock();
		AddChild(_instructions);

		AddChild(new VBorderSpacingControl(10));

		_enterPromoBlock = new EnterPromocodeBlock();
        AddChild(_enterPromoBlock);
	}
}
