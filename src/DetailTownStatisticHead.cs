/*
 * Heading row: a value row fixed at index 0, with no detail and its own prefab.
 */
using EZData;

public class DetailTownStatisticHead : DetailTownStatisticValue
{
	public DetailTownStatisticHead(string caption, string value = null, string prefabName = "DetailTownStatisticHead")
		: base(0, caption, value, null, prefabName)
	{}
}
