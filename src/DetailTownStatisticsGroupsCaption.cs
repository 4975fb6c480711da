/*
 * Caption line above statistic groups. It loads its prefab from the Castle StatisticItems folder
 * and binds one caption string set in the constructor.
 */
using EZData;

public class DetailTownStatisticsGroupsCaption : DynamicControl
{
	private readonly Property<string> _privateCaptionProperty = new Property<string>();

	public DetailTownStatisticsGroupsCaption(string caption, string prefabName = "DetailTownStatisticsGroupsCaption")
		: base(string.Format("BuildingsPanel/Castle/StatisticItems/{0}", prefabName))
	{
		Caption = caption;
	}

	public Property<string> CaptionProperty { get { return _privateCaptionProperty; } }
	public string Caption
	{
		get { return CaptionProperty.GetValue(); }
		set { CaptionProperty.SetValue(value); }
	}
}
