/*
 * Replaces NGUI's NGUIMath and NGUITools helpers, written from their callers.
 */
using UnityEngine;

public static class NGUIMath
{
    public static Bounds CalculateRelativeWidgetBounds(Transform content)
    {
        return CalculateRelativeWidgetBounds(content, content, false);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        return CalculateRelativeWidgetBounds(relativeTo, content, false);
    }

    // The box around the corners of the widgets under content (inactive ones too if asked), in
    // relativeTo's space; an empty box at content's place if there are none.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        if (relativeTo == null || content == null)
            return new Bounds(Vector3.zero, Vector3.zero);
        bool any = false;
        var bounds = new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
        foreach (var widget in content.GetComponentsInChildren<UIWidget>(considerInactive))
        {
            if (!considerInactive && !widget.enabled)
                continue;
            foreach (var corner in widget.worldCorners)
            {
                var p = relativeTo.InverseTransformPoint(corner);
                if (!any)
                {
                    bounds = new Bounds(p, Vector3.zero);
                    any = true;
                }
                else
                {
                    bounds.Encapsulate(p);
                }
            }
        }
        return bounds;
    }

    public static bool IsEqual(Vector3 a, Vector3 b)
    {
        return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
    }
}

public static class NGUITools
{
    // The text copied and pasted inside the game.
    public static string clipboard { get; set; }

    // Adds a child object holding a new widget of type T, one above the highest depth under go.
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = -1;
        foreach (var w in go.GetComponentsInChildren<UIWidget>(true))
            depth = Mathf.Max(depth, w.depth);
        var child = new GameObject(typeof(T).Name);
        child.layer = go.layer;
        var t = child.transform;
        t.parent = go.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        var widget = child.AddComponent<T>();
        widget.depth = depth + 1;
        return widget;
    }

    // The first T on the object or one of its parents.
    public static T FindInParents<T>(Transform trans) where T : Component
    {
        return trans == null ? null : trans.GetComponentInParent<T>();
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }
}
