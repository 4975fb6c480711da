/// <summary>
/// Single-button row built with an empty base text; its label is set to a fixed literal on every
/// control update.
/// </summary>
public class WorldMoveButtonBlock : OneButtonBlock
{
	#region Constructors (1) 

	public WorldMoveButtonBlock() : base(string.Empty)
	{
	}

	#endregion Constructors 

	#region Methods (2) 

	// Public Methods (1) 

	public override void ButtonClick()
	{
	}

	// Protected Methods (1) 

	protected override void UpdateControls()
	{
		base.UpdateControls();
		Text = "Телепорт";
	}

	#endregion Methods 
}
