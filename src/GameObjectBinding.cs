/*
 * Exposes the host GameObject as the bound value; incoming values are ignored.
 */
using UnityEngine;
public class GameObjectBinding : TwoWayCustomBindingTemplate<GameObject>
{
    public override GameObject GetValue()
    {
        return gameObject;
    }

    protected override void ApplyNewValue(GameObject newValue)
    {
    }
}
