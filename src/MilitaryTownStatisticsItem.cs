/// <summary>
/// Statistic value item that adds a bindable sprite name to the base caption and value, using the
/// Military/MilitaryTownStatisticsItem path. The constructor passes detail and that path to the
/// base, then sets SpriteName.
/// </summary>
public class MilitaryTownStatisticsItem : DetailTownStatisticValue
{
	private readonly EZData.Property<string> _privateSpriteNameProperty = new EZData.Property<string>();
	public EZData.Property<string> SpriteNameProperty
	{
		get { return _privateSpriteNameProperty; }
	}

	public string SpriteName
	{
		get { return SpriteNameProperty.GetValue(); }
		set { SpriteNameProperty.SetValue(value); }
	}

	public MilitaryTownStatisticsItem(int index, string caption, string value, string spriteName, string detail = null)
		: base(index, caption, value, detail, "Military/MilitaryTownStatisticsItem")
	{
		SpriteName = spriteName;
	}
}
