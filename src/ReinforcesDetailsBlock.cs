/// <summary>
/// Background block for a reinforcement details section. It picks a left or right prefab by side
/// and exposes bindable victory and back-visibility flags.
/// </summary>
public class ReinforcesDetailsBlock : DynamicControl
{
	private EZData.Property<bool> _privateVictoryProperty = new global::EZData.Property<bool>();

	private EZData.Property<bool> _privateShowBackProperty = new global::EZData.Property<bool>();

	/// <summary>
	/// Keeps the constructor's victory flag until CreateControls copies it into Victory.
	/// </summary>
	private readonly bool _victory;

    #region Properties

    public EZData.Property<bool> VictoryProperty
	{
		get
		{
			return _privateVictoryProperty;
		}
	}

	public bool Victory
	{
		get
		{
			return VictoryProperty.GetValue();
		}
		set
		{
			VictoryProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> ShowBackProperty
	{
		get
		{
			return _privateShowBackProperty;
		}
	}

	public bool ShowBack
	{
		get
		{
			return ShowBackProperty.GetValue();
		}
		set
		{
			ShowBackProperty.SetValue(value);
		}
	}

    #endregion

    public ReinforcesDetailsBlock(bool victory, bool left, bool showBack = true)
        : base(left ? "Mail/Report/Block/ReinforcesDetailsBlockBackgroundLeft" : "Mail/Report/Block/ReinforcesDetailsBlockBackgroundRight")
    {
        _victory = victory;
        // ShowBack is bound directly in the constructor, unlike Victory.
        ShowBack = showBack;
    }

	protected override void CreateControls()
	{
		base.CreateControls();
		// Victory is written only after base.CreateControls has run, using the value cached by the
		// constructor.
		Victory = _victory;
	}
}
