/*
 * A widget of the scene's UI that slides in when shown and out when hidden: its object moves to
 * the position that GetShowPosition or GetHidePosition gives.
 */
using UnityEngine;

public class WidgetControl : Control
{
    protected virtual GameObject GetGameObject()
    {
        return null;
    }

    protected virtual Vector3 GetShowPosition()
    {
        return Vector3.zero;
    }

    protected virtual Vector3 GetHidePosition()
    {
        return Vector3.zero;
    }

    protected override void Showed()
    {
        base.Showed();
        MoveTo(GetShowPosition());
    }

    protected override void Hided()
    {
        base.Hided();
        MoveTo(GetHidePosition());
    }

    protected virtual void MoveTo(Vector3 position)
    {
        var obj = GetGameObject();
        if (obj)
            obj.transform.localPosition = position;
    }
}
