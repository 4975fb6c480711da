/*
 * Wraps the grey background prefab and makes its child named "content" the content transform.
 */
using UnityEngine;

public class ArmyInformationBackground : DynamicControl
{
	public ArmyInformationBackground()
		: base("Common/BackgroundGrey")
	{
	}

	public override Transform ContentTransform
	{
		get
		{
			return Instance.transform.Find("content");
		}
	}
}
