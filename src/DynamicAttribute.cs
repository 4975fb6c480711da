using System;

/// <summary>
/// Names the prefab that a control is built on (the same path its constructor hands to DynamicControl).
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class DynamicAttribute : Attribute
{
    public string Prefab { get; private set; }

    public DynamicAttribute(string prefab)
    {
        Prefab = prefab;
    }
}
