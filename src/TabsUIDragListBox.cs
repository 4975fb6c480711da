/*
 * Forwards press, scroll and drag messages from its own object to a TabsUIListBox, found among its
 * parents on first use when none is assigned.
 */
using UnityEngine;

public class TabsUIDragListBox : MonoBehaviour
{
    public TabsUIListBox Target;

    private bool _initialized = false;

    private void Init()
    {
        if (Target == null)
        {
            Target = GetComponentInParent<TabsUIListBox>();
        }
        // The lookup runs once; if it fails, Target stays null and later calls are ignored.
        _initialized = true;
    }

    public void OnPress(bool p)
    {
        if (!_initialized)
        {
            Init();
        }

        if (Target == null)
        {
            return;
        }

        Target.OnPress(p);
    }

    public void OnScroll(float delta)
    {
        if (!_initialized)
        {
            Init();
        }

        if (Target == null)
        {
            return;
        }

        Target.OnScroll(delta);
    }

    public void OnDrag(Vector2 delta)
    {
        if (!_initialized)
        {
            Init();
        }

        if (Target == null)
        {
            return;
        }

        Target.OnDrag(delta);
    }
}
