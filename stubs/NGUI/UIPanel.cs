/*
 * Replaces NGUI's UIPanel, UIRoot, UIScrollView and UICamera, written from their callers: a panel
 * holds its alpha, depth, clipping, clip region and clip offset; a scroll view moves its content
 * by shifting the panel's clip offset against its own position; the root holds the UI's virtual
 * height; UICamera keeps the list of UI cameras and the current touch.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    // Set by the game to ask panels to cache their lookups; a panel here looks nothing up.
    public static bool CacheFind;

    private float mAlpha = 1f;
    private Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    private Vector2 mClipOffset;

    public int depth;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public Vector2 clipSoftness = new Vector2(4f, 4f);
    public Vector2 scrollPosition;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    // Center (x, y) and size (z, w) of the clip region, before the clip offset.
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    // The clip region with the offset applied.
    public Vector4 finalClipRegion
    {
        get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
    }

    public bool hasClipping
    {
        get { return clipping == UIDrawCall.Clipping.SoftClip; }
    }

    // The clip size when the panel clips, else the screen's size in UI units.
    public float width
    {
        get { return clipping != UIDrawCall.Clipping.None ? mClipRange.z : ScreenSize().x; }
    }

    public float height
    {
        get { return clipping != UIDrawCall.Clipping.None ? mClipRange.w : ScreenSize().y; }
    }

    public Matrix4x4 worldToLocal
    {
        get { return cachedTransform.worldToLocalMatrix; }
    }

    public override Vector3[] localCorners
    {
        get
        {
            var r = finalClipRegion;
            float x0 = r.x - r.z * 0.5f, x1 = r.x + r.z * 0.5f;
            float y0 = r.y - r.w * 0.5f, y1 = r.y + r.w * 0.5f;
            if (clipping == UIDrawCall.Clipping.None)
            {
                var s = ScreenSize();
                x0 = -s.x * 0.5f; x1 = s.x * 0.5f; y0 = -s.y * 0.5f; y1 = s.y * 0.5f;
            }
            return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            var c = localCorners;
            for (int i = 0; i < 4; i++)
                c[i] = cachedTransform.TransformPoint(c[i]);
            return c;
        }
    }

    private Vector2 ScreenSize()
    {
        var r = root;
        float h = r != null ? r.activeHeight : Screen.height;
        float w = Screen.height > 0 ? h * Screen.width / Screen.height : h;
        return new Vector2(w, h);
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    // The height of the screen in UI units.
    public int activeHeight
    {
        get { return manualHeight; }
    }
}

public class UIScrollView : MonoBehaviour
{
    private UIPanel mPanel;
    private Bounds mBounds;
    private bool mCalculatedBounds;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
                mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    // The bounds of the content, in the scroll view's space.
    public Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
            }
            return mBounds;
        }
    }

    public void ResetBounds()
    {
        mCalculatedBounds = false;
    }

    // Whether a height in the scroll view's space is inside the visible part of the panel.
    public bool IsPointVisible(float y)
    {
        if (panel == null)
            return true;
        var clip = panel.finalClipRegion;
        return y >= clip.y - clip.w * 0.5f && y <= clip.y + clip.w * 0.5f;
    }

    // 0 shows the left or top end of the content, 1 the right or bottom end.
    public Vector2 GetDragAmount()
    {
        if (panel == null)
            return Vector2.zero;
        var b = bounds;
        var clip = panel.finalClipRegion;
        float spanX = b.size.x - clip.z;
        float spanY = b.size.y - clip.w;
        float x = spanX > 0f ? (clip.x - clip.z * 0.5f - b.min.x) / spanX : 0f;
        float y = spanY > 0f ? (b.max.y - (clip.y + clip.w * 0.5f)) / spanY : 0f;
        return new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
    }

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        if (panel == null)
            return;
        var b = bounds;
        var clip = panel.finalClipRegion;
        float spanX = b.size.x - clip.z;
        float spanY = b.size.y - clip.w;
        float cx = spanX > 0f ? b.min.x + clip.z * 0.5f + x * spanX : clip.x;
        float cy = spanY > 0f ? b.max.y - clip.w * 0.5f - y * spanY : clip.y;
        MoveRelative(new Vector3(clip.x - cx, clip.y - cy, 0f));
    }

    // Moves the content by offset: the scroll view moves and the clip region moves back, so the
    // panel's window stays where it is on screen.
    private void MoveRelative(Vector3 offset)
    {
        transform.localPosition += offset;
        var co = panel.clipOffset;
        co.x -= offset.x;
        co.y -= offset.y;
        panel.clipOffset = co;
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    public static readonly List<UICamera> list = new List<UICamera>();

    public static Camera currentCamera;
    public static int currentTouchID = -1;
    public static GameObject selectedObject;

    private static readonly Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();

    // The touch with this id, made on first use.
    public static MouseOrTouch GetTouch(int id)
    {
        MouseOrTouch touch;
        if (!mTouches.TryGetValue(id, out touch))
        {
            touch = new MouseOrTouch();
            mTouches[id] = touch;
        }
        return touch;
    }

    protected void Awake()
    {
        if (!list.Contains(this))
            list.Add(this);
        if (currentCamera == null)
            currentCamera = GetComponent<Camera>();
    }

    protected void OnDestroy()
    {
        list.Remove(this);
    }
}
