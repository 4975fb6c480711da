/*
 * Statistic row that adds one preformatted string value to the caption and detail of
 * DetailTownStatisticItem. The value is bound through a property and set in the constructor.
 */
using EZData;

public class DetailTownStatisticValue : DetailTownStatisticItem
{
	private readonly Property<string> _privateValueProperty = new Property<string>();

	public DetailTownStatisticValue(int index, string caption, string value, string detail = null, string prfabName = "DetailTownStatisticValue")
		: base(index, caption, detail, prfabName)
	{
		Value = value;
	}

	public Property<string> ValueProperty { get { return _privateValueProperty; } }
	public string Value
	{
		get { return ValueProperty.GetValue(); }
		set { ValueProperty.SetValue(value); }
	}
}
