/// <summary>
/// Clickable control loaded from the MilitaryDetailButton prefab path, with a bindable title and a
/// press-effect flag. Click plays the click_base sound and then raises Clicked if it has
/// subscribers. PressStart and PressEnd set and clear ClickEffectEnable.
/// </summary>
public class MilitaryDetailButton : DynamicControl
{
	public event EmptyHandler Clicked;

	readonly EZData.Property<string> _privateTitleLabelProperty = new EZData.Property<string>();

	public EZData.Property<string> TitleLabelProperty
	{
		get { return _privateTitleLabelProperty; }
	}

	public string TitleLabel
	{
		get { return TitleLabelProperty.GetValue(); }
		set { TitleLabelProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();

	public EZData.Property<bool> ClickEffectEnableProperty
	{
		get { return _privateClickEffectEnableProperty; }
	}

	public bool ClickEffectEnable
	{
		get { return ClickEffectEnableProperty.GetValue(); }
		set { ClickEffectEnableProperty.SetValue(value); }
	}

	public MilitaryDetailButton() : base("BuildingsPanel/Castle/StatisticItems/Military/MilitaryDetailButton")
	{

	}

	public void Click()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
		if (Clicked != null)
			Clicked();
	}

	public void PressStart()
	{
		ClickEffectEnable = true;
	}

	public void PressEnd()
	{
		ClickEffectEnable = false;
	}
}
