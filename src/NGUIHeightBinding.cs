/*
 * Reads and writes the height of the UIWidget on this object as an int, looking the component up
 * on every call.
 */
using UnityEngine;

public class NGUIHeightBinding : TwoWayCustomBindingTemplate<int> {
    public override int GetValue()
    {
        UIWidget w = transform.GetComponent<UIWidget>();

        return w.height;
    }

    protected override void ApplyNewValue(int newValue)
    {
        UIWidget w = transform.GetComponent<UIWidget>();
        w.height = newValue;
    }
}
