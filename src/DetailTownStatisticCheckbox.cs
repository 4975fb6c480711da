/*
 * Statistic row that shows a boolean through a bindable property. It adds this to the caption,
 * detail and alternating background of DetailTownStatisticItem, and uses its own prefab.
 */
using EZData;

public class DetailTownStatisticCheckbox : DetailTownStatisticItem
{
	private readonly Property<bool> _privateValueProperty = new Property<bool>();

	public DetailTownStatisticCheckbox(int index, string caption, bool value, string detail = null, string prfabName = "DetailTownStatisticCheckbox")
		: base(index, caption, detail, prfabName)
	{
		Value = value;
	}

	public Property<bool> ValueProperty { get { return _privateValueProperty; } }
	public bool Value
	{
		get { return ValueProperty.GetValue(); }
		set { ValueProperty.SetValue(value); }
	}
}
