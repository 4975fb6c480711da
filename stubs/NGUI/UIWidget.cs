/*
 * Replaces NGUI's UIRect, UIWidget, UIGeometry and UIDrawCall, written from their callers
 * (src's UILabelBase and the widgets the UI code drives). A widget holds its values (size, depth,
 * color, alpha, pivot, anchors) and runs the update hooks its subclasses override; nothing is
 * drawn, so UIGeometry and UIDrawCall are plain holders.
 */
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }
    }

    public enum AnchorType
    {
        None,
        Unified,
        Advanced
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    protected AnchorType mAnchorType;

    private bool mStarted;

    public Transform cachedTransform
    {
        get { return transform; }
    }

    public abstract float alpha { get; set; }

    public virtual bool isAnchoredHorizontally
    {
        get { return leftAnchor.target != null || rightAnchor.target != null; }
    }

    public virtual bool isAnchoredVertically
    {
        get { return bottomAnchor.target != null || topAnchor.target != null; }
    }

    // The nearest UIRect above this one.
    public UIRect parent
    {
        get
        {
            var p = transform.parent;
            return p == null ? null : p.GetComponentInParent<UIRect>();
        }
    }

    public UIRoot root
    {
        get { return GetComponentInParent<UIRoot>(); }
    }

    public abstract Vector3[] localCorners { get; }

    public abstract Vector3[] worldCorners { get; }

    // Sets the anchor kind from the targets and lets the rect follow them.
    public void UpdateAnchors()
    {
        var t = leftAnchor.target;
        if (t == null && rightAnchor.target == null && bottomAnchor.target == null && topAnchor.target == null)
            mAnchorType = AnchorType.None;
        else if (t != null && rightAnchor.target == t && bottomAnchor.target == t && topAnchor.target == t)
            mAnchorType = AnchorType.Unified;
        else
            mAnchorType = AnchorType.Advanced;
        if (mAnchorType != AnchorType.None)
            OnAnchor();
    }

    protected virtual void OnAnchor()
    {
    }

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
        OnInit();
        if (mStarted)
            UpdateAnchors();
    }

    protected virtual void OnDisable()
    {
    }

    public void Start()
    {
        mStarted = true;
        OnStart();
        UpdateAnchors();
    }

    public void Update()
    {
        if (!mStarted)
            Start();
        UpdateAnchors();
        OnUpdate();
    }

    protected virtual void OnInit()
    {
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnUpdate()
    {
    }
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth;
    protected bool mChanged = true;
    protected bool mMaterialChanged;
    public bool mIgnoreRect;
    public bool autoResizeBoxCollider;

    private Material mMat;
    private Texture mTex;
    private Shader mShad;
    private Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

    public UIGeometry geometry = new UIGeometry();

    public UIPanel panel
    {
        get { return GetComponentInParent<UIPanel>(); }
    }

    // Nothing is drawn, so a widget never has a draw call.
    public UIDrawCall drawCall
    {
        get { return null; }
    }

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor == value)
                return;
            bool alphaChanged = mColor.a != value.a;
            mColor = value;
            if (alphaChanged)
                InvalidateAlpha(false);
            MarkAsChanged();
        }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            var c = mColor;
            c.a = value;
            color = c;
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value)
                return;
            mPivot = value;
            MarkAsChanged();
        }
    }

    // Where the pivot sits in the rectangle: x from 0 (left) to 1 (right), y from 0 (bottom) to
    // 1 (top).
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    public virtual int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth == value)
                return;
            mDepth = value;
            MarkAsChanged();
        }
    }

    // The depth that input reaching this widget is ordered by.
    public int raycastDepth
    {
        get
        {
            var p = panel;
            return p == null ? mDepth : mDepth + p.depth * 1000;
        }
    }

    public int width
    {
        get { return mWidth; }
        set { SetDimensions(value, mHeight); }
    }

    public int height
    {
        get { return mHeight; }
        set { SetDimensions(mWidth, value); }
    }

    public virtual int minWidth
    {
        get { return 2; }
    }

    public virtual int minHeight
    {
        get { return 2; }
    }

    public virtual void SetDimensions(int w, int h)
    {
        w = Mathf.Max(w, minWidth);
        h = Mathf.Max(h, minHeight);
        if (w == mWidth && h == mHeight)
            return;
        mWidth = w;
        mHeight = h;
        if (autoResizeBoxCollider)
            ResizeCollider();
        MarkAsChanged();
    }

    // Places the widget's center at (x, y) in its parent's space with the given size.
    public void SetRect(float x, float y, float w, float h)
    {
        var po = pivotOffset;
        var pos = cachedTransform.localPosition;
        pos.x = Mathf.Round(x - w * 0.5f + w * po.x);
        pos.y = Mathf.Round(y - h * 0.5f + h * po.y);
        cachedTransform.localPosition = pos;
        SetDimensions(Mathf.RoundToInt(w), Mathf.RoundToInt(h));
    }

    public Vector4 drawRegion
    {
        get { return mDrawRegion; }
        set
        {
            if (mDrawRegion == value)
                return;
            mDrawRegion = value;
            MarkAsChanged();
        }
    }

    public virtual Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    // Left, bottom, right and top of the drawn part, in local space.
    public virtual Vector4 drawingDimensions
    {
        get
        {
            var po = pivotOffset;
            float x0 = -po.x * mWidth;
            float y0 = -po.y * mHeight;
            return new Vector4(
                x0 + mWidth * mDrawRegion.x,
                y0 + mHeight * mDrawRegion.y,
                x0 + mWidth * mDrawRegion.z,
                y0 + mHeight * mDrawRegion.w);
        }
    }

    // Bottom-left, top-left, top-right, bottom-right.
    public override Vector3[] localCorners
    {
        get
        {
            var po = pivotOffset;
            float x0 = -po.x * mWidth;
            float y0 = -po.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            var corners = localCorners;
            for (int i = 0; i < 4; i++)
                corners[i] = cachedTransform.TransformPoint(corners[i]);
            return corners;
        }
    }

    // Middles of the left, top, right and bottom sides, in relativeTo's space (world if null).
    public virtual Vector3[] GetSides(Transform relativeTo)
    {
        var c = worldCorners;
        var sides = new[]
        {
            Vector3.Lerp(c[0], c[1], 0.5f),
            Vector3.Lerp(c[1], c[2], 0.5f),
            Vector3.Lerp(c[2], c[3], 0.5f),
            Vector3.Lerp(c[3], c[0], 0.5f)
        };
        if (relativeTo != null)
        {
            for (int i = 0; i < 4; i++)
                sides[i] = relativeTo.InverseTransformPoint(sides[i]);
        }
        return sides;
    }

    /// <summary>
    /// Only the widget's own alpha and active state count here. NGUI's widget also counts its
    /// panel's clipping and the alpha it inherits from its parents.
    /// </summary>
    public bool isVisible
    {
        get { return enabled && gameObject.activeInHierarchy && mColor.a > 0.001f; }
    }

    public virtual Material material
    {
        get { return mMat; }
        set
        {
            if (mMat == value)
                return;
            mMat = value;
            mMaterialChanged = true;
            MarkAsChanged();
        }
    }

    public virtual Texture mainTexture
    {
        get { return mTex != null ? mTex : (mMat != null ? mMat.mainTexture : null); }
        set
        {
            if (mTex == value)
                return;
            mTex = value;
            MarkAsChanged();
        }
    }

    public virtual Shader shader
    {
        get { return mShad != null ? mShad : (mMat != null ? mMat.shader : null); }
        set
        {
            if (mShad == value)
                return;
            mShad = value;
            MarkAsChanged();
        }
    }

    public void MarkAsChanged()
    {
        mChanged = true;
    }

    public virtual void InvalidateAlpha(bool includeChildren)
    {
        mChanged = true;
    }

    // Sizes the BoxCollider on this object to the widget.
    public void ResizeCollider()
    {
        var box = GetComponent<BoxCollider>();
        if (box == null)
            return;
        var d = drawingDimensions;
        box.center = new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f, box.center.z);
        box.size = new Vector3(d.z - d.x, d.w - d.y, box.size.z);
    }

    /// <summary>
    /// Here only the geometry is cleared. NGUI's widget removes itself from its panel and drops its
    /// draw call.
    /// </summary>
    public void RemoveFromPanel()
    {
        geometry.Clear();
    }

    /// <summary>
    /// Scale goes to one here, so a negative x or y scale (a flipped widget) is lost. NGUI's widget
    /// keeps the sign of the x and y scale.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        var pos = cachedTransform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        cachedTransform.localPosition = pos;
        cachedTransform.localScale = Vector3.one;
    }

    // Called where a renderer would fill the widget's buffers; a widget fills nothing.
    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
    }

    public virtual void LateUpdate()
    {
        mChanged = false;
        mMaterialChanged = false;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        RemoveFromPanel();
    }
}

public class UIGeometry
{
    public BetterList<Vector3> verts = new BetterList<Vector3>();
    public BetterList<Vector2> uvs = new BetterList<Vector2>();
    public BetterList<Color32> cols = new BetterList<Color32>();

    public void Clear()
    {
        verts.Clear();
        uvs.Clear();
        cols.Clear();
    }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None,
        SoftClip,
        ConstrainButDontClip
    }

    public class DrawCallWidgetInfo
    {
        public int Offset;
        public int Length;
    }

    public bool isDirty;
    public bool DirtyGeometry;
    public BetterList<Vector2> uvs = new BetterList<Vector2>();

    // No widget is ever written into a draw call, so none has a place in one.
    public DrawCallWidgetInfo GetWidgetInfo(UIWidget widget)
    {
        return null;
    }

    // Nothing is drawn, so there are no idle draw calls to free.
    public static void ReleaseInactive()
    {
    }
}
