using System;

/// <summary>
/// Names the prefab (under the controls' path) that a dynamic control is made from.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class DynamicAttribute : Attribute
{
	public DynamicAttribute(string prefabName)
	{
		PrefabName = prefabName;
	}

	public string PrefabName { get; private set; }
}
