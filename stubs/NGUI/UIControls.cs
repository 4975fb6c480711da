/*
 * Replaces NGUI's EventDelegate, UIButton, UIToggle, UIProgressBar, UISlider, UIForwardEvents and
 * UITable, written from their callers: the controls hold their state and fire their EventDelegate
 * lists when it changes or when they are clicked; the table lays its children out in a grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback mCallback;

    public EventDelegate(Callback callback)
    {
        mCallback = callback;
    }

    public void Execute()
    {
        if (mCallback != null)
            mCallback();
    }

    // Runs each delegate of the list; a delegate may change the list while it runs.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (var del in list.ToArray())
        {
            if (del != null)
                del.Execute();
        }
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    private bool mEnabled = true;

    // A disabled button ignores clicks and turns its collider off.
    public bool isEnabled
    {
        get { return enabled && mEnabled; }
        set
        {
            mEnabled = value;
            var box = GetComponent<Collider>();
            if (box != null)
                box.enabled = value;
        }
    }

    protected void OnClick()
    {
        if (isEnabled)
            EventDelegate.Execute(onClick);
    }
}

public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value)
                return;
            mValue = value;
            EventDelegate.Execute(onChange);
        }
    }

    protected void OnClick()
    {
        if (enabled)
            value = !value;
    }
}

public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection
    {
        LeftToRight,
        RightToLeft,
        BottomToTop,
        TopToBottom
    }

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public UIWidget foregroundWidget;
    public FillDirection fillDirection = FillDirection.LeftToRight;

    private float mValue = 1f;

    // From 0 to 1; a change updates the foreground and fires onChange.
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v)
                return;
            mValue = v;
            ForceUpdate();
            EventDelegate.Execute(onChange);
        }
    }

    public bool isHorizontal
    {
        get { return fillDirection == FillDirection.LeftToRight || fillDirection == FillDirection.RightToLeft; }
    }

    public bool isInverted
    {
        get { return fillDirection == FillDirection.RightToLeft || fillDirection == FillDirection.TopToBottom; }
    }

    // Shows the value on the foreground widget: as its fill when it is a filled sprite, else as
    // the part of it that is drawn.
    public virtual void ForceUpdate()
    {
        if (foregroundWidget == null)
            return;
        var sprite = foregroundWidget as UISprite;
        if (sprite != null && sprite.type == UISprite.Type.Filled)
        {
            sprite.fillDirection = isHorizontal ? UISprite.FillDirection.Horizontal : UISprite.FillDirection.Vertical;
            sprite.invert = isInverted;
            sprite.fillAmount = mValue;
        }
        else if (isHorizontal)
        {
            foregroundWidget.drawRegion = isInverted ? new Vector4(1f - mValue, 0f, 1f, 1f) : new Vector4(0f, 0f, mValue, 1f);
        }
        else
        {
            foregroundWidget.drawRegion = isInverted ? new Vector4(0f, 1f - mValue, 1f, 1f) : new Vector4(0f, 0f, 1f, mValue);
        }
    }

    protected virtual void Start()
    {
        ForceUpdate();
    }
}

public class UISlider : UIProgressBar
{
}

// Passes the input events it receives on to another object.
public class UIForwardEvents : MonoBehaviour
{
    public GameObject target;

    private void Forward(string message, object arg)
    {
        if (target != null)
            target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }

    protected void OnHover(bool isOver)
    {
        Forward("OnHover", isOver);
    }

    protected void OnPress(bool pressed)
    {
        Forward("OnPress", pressed);
    }

    protected void OnClick()
    {
        Forward("OnClick", null);
    }

    protected void OnDoubleClick()
    {
        Forward("OnDoubleClick", null);
    }

    protected void OnSelect(bool selected)
    {
        Forward("OnSelect", selected);
    }

    // Drags reach the target only while this is set.
    public bool onDrag = true;

    protected void OnDrag(Vector2 delta)
    {
        if (onDrag)
            Forward("OnDrag", delta);
    }

    protected void OnDrop(GameObject go)
    {
        Forward("OnDrop", go);
    }

    protected void OnScroll(float delta)
    {
        Forward("OnScroll", delta);
    }
}

// Lays its active children out left to right in rows of columns cells (0: one row), top to
// bottom, each column as wide and each row as tall as its largest child.
public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    public void Reposition()
    {
        repositionNow = false;
        var children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
                children.Add(child);
        }
        if (children.Count == 0)
            return;
        int cols = columns > 0 ? columns : children.Count;
        int rows = (children.Count + cols - 1) / cols;
        var bounds = new Bounds[children.Count];
        var colWidth = new float[cols];
        var rowHeight = new float[rows];
        for (int i = 0; i < children.Count; i++)
        {
            bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i], children[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
        }
        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < children.Count; c++)
            {
                int i = r * cols + c;
                var pos = children[i].localPosition;
                pos.x = x + padding.x - bounds[i].min.x;
                pos.y = y - padding.y - bounds[i].max.y;
                children[i].localPosition = pos;
                x += colWidth[c] + padding.x * 2f;
            }
            y -= rowHeight[r] + padding.y * 2f;
        }
    }

    protected void Start()
    {
        Reposition();
    }

    protected void LateUpdate()
    {
        if (repositionNow)
            Reposition();
    }
}
