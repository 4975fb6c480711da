/*
 * Forwards drag and press events from a list item to its parent AllianceUIListBox, which is cached
 * once in OnStart. Before that, or with no parent, drags are dropped and only the local press flag
 * is kept.
 */
using UnityEngine;

public class AllianceUIListBoxItem : UIWidget
{
    private AllianceUIListBox _parent;
    private bool _pressed;

    protected override void OnStart()
    {
        base.OnStart();

        if (parent == null)
        {
            return;
        }

        // The parent must be an AllianceUIListBox, because the cast throws otherwise.
        _parent = (AllianceUIListBox)parent;
    }

    public void OnDrag(Vector2 delta)
    {
        if (_parent == null)
        {
            return;
        }

        _parent.OnDrag(delta);
    }

    private void OnPress(bool pressed)
    {
        _pressed = pressed;

        if (_parent == null)
        {
            return;
        }

        _parent.SetPressed(_pressed);
    }
}
