/*
 * Reads and writes the height of the UIWidget on this object as an int, looking the component up
 * on every call.
 */
using UnityEngine;

public class NGUIHeightBinding : TwoWayCustomBindingTemplate<int> {
    public override int GetValue()
    {
        UIWidget widget = transform.GetComponent<UIWidget>();

        return widget.height;
    }

    protected override void ApplyNewValue(int newValue)
    {
        UIWidget widget = transform.GetComponent<UIWidget>();
        widget.height = newValue;
    }
}
