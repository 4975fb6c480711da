using UnityEngine;

/// <summary>
/// An object of the city or kingdom map that answers taps: the views find it under the tapped collider
/// (GetComponentInParent) and call OnClick; OnHover comes with the pointer over it.
/// </summary>
public abstract class InteractiveMapObject : MonoBehaviour
{
    public abstract void OnClick();

    public abstract void OnHover(bool hover);
}
