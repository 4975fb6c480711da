/*
 * Container control for statistic rows. It reports the prefab's child named "content" as its
 * ContentTransform, finds it once the prefab is instantiated, and drops it on Clean.
 */
using UnityEngine;

public class DetailTownStatisticsGroup : DynamicControl
{
	private Transform _contentTransform;

	public DetailTownStatisticsGroup(string prfabName = "DetailTownStatisticsGroup")
		: base(string.Format("BuildingsPanel/Castle/StatisticItems/{0}", prfabName))
	{}

	public int ColorCounter { get; set; }
	public int Counter { get; set; }

	public override Transform ContentTransform { get { return _contentTransform; } }

	protected override void CreateControls()
	{
		base.CreateControls();
		_contentTransform = Instance.transform.Find("content");
	}

	public override void Clean()
	{
		base.Clean();
		_contentTransform = null;
	}
}
