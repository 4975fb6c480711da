/*
 * A screen-wide panel of the scene's UI (load screen, input blocker...): a Control bound into the
 * scene's widgets, shown and hidden through Visible, that can make and destroy engine objects.
 */
using UnityEngine;

public class PanelControl : Control
{
    protected static Object Instantiate(Object original)
    {
        return Object.Instantiate(original);
    }

    protected static void Destroy(Object obj)
    {
        Object.Destroy(obj);
    }
}
