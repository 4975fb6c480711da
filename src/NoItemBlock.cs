/*
 * Shows a notice prefab at the 768 list width, with a bindable Vector3 Position backed by an NData
 * Property.
 */
using EZData;
using UnityEngine;

public class NoItemBlock : VerticalDynamicContent
{
    private readonly Property<Vector3> _privatePositionProperty = new Property<Vector3>();

    public NoItemBlock(string prefab) : base(prefab, 768)
    {
    }

    public Property<Vector3> PositionProperty
    {
        get
        {
            return _privatePositionProperty;
        }
    }

    public Vector3 Position
    {
        get
        {
            return PositionProperty.GetValue();
        }
        set
        {
            PositionProperty.SetValue(value);
        }
    }
}
