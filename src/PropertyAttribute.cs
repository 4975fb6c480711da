using System;

/// <summary>
/// Marks a control's EZData property with the prefab path of the widget it shows (PathPrefix) and the
/// binding that joins them (PathSuffix, e.g. ":text", ":visibility Visible,Hidden").
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class PropertyAttribute : Attribute
{
	public string PathPrefix { get; set; }

	public string PathSuffix { get; set; }
}
