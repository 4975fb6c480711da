/*
 * The base of every control built in code. A control is a node of a tree: its prefab
 * (GUI/Dynamics/Controls/<PrefabName>) is instantiated when the control is created, placed under
 * its parent's ContentTransform, bound as the data context of the prefab's bindings, and filled by
 * CreateControls. Update runs UpdateControls and lays the children out (vertically, horizontally or
 * not at all) from their PreferableSize and flexibility; a control updates once a frame when asked,
 * and Clean destroys its object and its children's.
 */
using System;
using System.Collections.Generic;
using EZData;
using UnityEngine;
using Object = UnityEngine.Object;

public class DynamicControl : Context
{
    public const string ControlsPath = "GUI/Dynamics/Controls/";

    public struct NativeWidget
    {
        public UIWidget Widget;
        public int Depth;
    }

    protected LayoutType _layoutType = LayoutType.None;
    protected readonly List<DynamicControl> _childs = new List<DynamicControl>();
    protected readonly List<NativeWidget> _nativeWidgets = new List<NativeWidget>();
    protected PreferableSizeController _preferableSizeController;
    protected PanelData _data;
    protected int _depth;
    /// <summary>Where a linear layout puts its children when they leave room: 0 start, 0.5 middle, 1 end.</summary>
    protected float _layoutAlign;

    private static int _uniqueCounter;
    private readonly int _uniqueId = ++_uniqueCounter;
    private bool _visible = true;
    private bool _weakVisible = true;
    private int _lockCount;
    private bool _updatePending;
    private bool _needUpdate;
    private bool _creating;
    private bool _resetPending;
    private bool _frameSubscribed;

    public event EmptyHandler Cleaned;

    public DynamicControl() : this(null)
    {
    }

    public DynamicControl(string prefabName)
    {
        PrefabName = string.IsNullOrEmpty(prefabName) ? "EmptyControl" : prefabName;
        RequireContextBinding = true;
    }

    #region Properties

    public string PrefabName { get; set; }

    protected virtual string PrefabPath
    {
        get { return ControlsPath + PrefabName; }
    }

    /// <summary>
    /// The game, as the controls name it.
    /// </summary>
    protected static Game Game
    {
        get { return CoreBase.Game; }
    }

    public GameObject Instance { get; private set; }

    public DynamicControl Parent { get; private set; }

    public UIWidget UIWidget { get; private set; }

    /// <summary>The UIPanel on the control's object, if its prefab has one.</summary>
    public UIPanel UIPanel
    {
        get { return Instance ? Instance.GetComponent<UIPanel>() : null; }
    }

    public bool IsCreated { get; private set; }

    public bool IsCleaning { get; set; }

    public bool IsFlexibleWidth { get; set; }

    public bool IsFlexibleHeight { get; set; }

    public bool ExcludeFromLayout { get; set; }

    public bool RequireContextBinding { get; set; }

    public bool AlwaysRecreate { get; set; }

    public string UniqueName
    {
        get { return GetType().Name + "#" + _uniqueId; }
    }

    public virtual PanelData Data
    {
        get
        {
            if (_data != null)
                return _data;
            return Parent != null ? Parent.Data : null;
        }
    }

    public virtual Transform ContentTransform
    {
        get { return Instance ? Instance.transform : null; }
    }

    public DynamicPanel ParentPanel
    {
        get
        {
            for (var control = this; control != null; control = control.Parent)
            {
                var panel = control as DynamicPanel;
                if (panel != null)
                    return panel;
            }
            return null;
        }
    }

    public bool IsPanelCleaning
    {
        get
        {
            var panel = ParentPanel;
            return panel != null && panel.IsCleaning;
        }
    }

    public string PanelCaption
    {
        get
        {
            var panel = ParentPanel as CaptionPanel;
            return panel != null ? panel.Caption : null;
        }
        set
        {
            var panel = ParentPanel as CaptionPanel;
            if (panel != null)
                panel.Caption = value;
        }
    }

    public int ChildCount
    {
        get { return _childs.Count; }
    }

    public int IndexInParent
    {
        get { return Parent != null ? Parent._childs.IndexOf(this) : -1; }
    }

    public int NextSibling
    {
        get
        {
            if (Parent == null)
                return -1;
            int index = IndexInParent + 1;
            return index >= Parent._childs.Count ? -1 : index;
        }
    }

    public bool IsUpdateLocked
    {
        get { return _lockCount > 0 || (Parent != null && Parent.IsUpdateLocked); }
    }

    public virtual bool Visible
    {
        get { return _visible; }
        set
        {
            if (_visible == value)
                return;
            _visible = value;
            if (!IsCreated)
                return;
            ApplyActive();
            VisibleChanged();
            if (Parent != null)
                Parent.RequestUpdate();
        }
    }

    public bool WeakVisible
    {
        get { return _weakVisible; }
    }

    /// <summary>The size the parent's layout gives this control; 0 on an axis leaves it to the parent.</summary>
    public virtual Point PreferableSize
    {
        get
        {
            if (_preferableSizeController)
                return new Point(_preferableSizeController.GetSize(this));

            switch (_layoutType)
            {
                case LayoutType.Vertical:
                case LayoutType.Horizontal:
                {
                    bool vertical = _layoutType == LayoutType.Vertical;
                    int along = 0, across = 0;
                    foreach (var child in _childs)
                    {
                        if (!child.Visible || child.ExcludeFromLayout)
                            continue;
                        var size = child.PreferableSize;
                        along += vertical ? size.Y : size.X;
                        across = Math.Max(across, vertical ? size.X : size.Y);
                    }
                    return vertical ? new Point(IsFlexibleWidth ? 0 : across, along) : new Point(along, IsFlexibleHeight ? 0 : across);
                }
                default:
                    if (!UIWidget)
                        return new Point();
                    return new Point(IsFlexibleWidth ? 0 : UIWidget.width, IsFlexibleHeight ? 0 : UIWidget.height);
            }
        }
    }

    #endregion

    #region Children

    public virtual DynamicControl AddChild(DynamicControl control, int beforePosition = -1)
    {
        if (control == null)
            return null;

        if (control.IsCreated && control.AlwaysRecreate)
            control.Clean();

        if (control.Parent != null && control.Parent != this)
            control.Parent.RemoveChild(control);

        _childs.Remove(control);
        if (beforePosition < 0 || beforePosition > _childs.Count)
            _childs.Add(control);
        else
            _childs.Insert(beforePosition, control);
        control.Parent = this;
        control._depth = _depth + MaxNativeDepth() + 1;

        if (IsCreated)
        {
            if (control.IsCreated)
            {
                // A control taken back from the pool was parked switched off.
                control.AttachTo(ContentTransform);
                control.ApplyActive();
            }
            else
                control.CreateInternal(null);
            RequestUpdate();
        }

        return control;
    }

    /// <summary>
    /// Adds the control before another child (at the end when that one is not there).
    /// </summary>
    public DynamicControl AddChild(DynamicControl control, DynamicControl before)
    {
        return AddChild(control, before != null && before.Parent != null ? before.Parent._childs.IndexOf(before) : -1);
    }

    public T AddChild<T>() where T : DynamicControl
    {
        return AddChild(IoCSetup.Resolve<T>()) as T;
    }

    public virtual void RemoveChild(DynamicControl control)
    {
        if (control == null || !_childs.Remove(control))
            return;
        control.Parent = null;
        // A control without a parent hangs at the root, as when it is created so: one taken into the pool
        // outlives the panel it came from.
        control.AttachTo(control.RootTransform);
        if (IsCreated && !IsCleaning)
            RequestUpdate();
    }

    public virtual void SetChildPosition(DynamicControl control, int position)
    {
        if (!_childs.Remove(control))
            return;
        position = Mathf.Clamp(position, 0, _childs.Count);
        _childs.Insert(position, control);
        RequestUpdate();
    }

    public DynamicControl GetChild(int index)
    {
        return index >= 0 && index < _childs.Count ? _childs[index] : null;
    }

    public List<T> GetChilds<T>(bool recursive = false) where T : DynamicControl
    {
        var result = new List<T>();
        foreach (var child in _childs)
        {
            var typed = child as T;
            if (typed != null)
                result.Add(typed);
            if (recursive)
                result.AddRange(child.GetChilds<T>(true));
        }
        return result;
    }

    public int GetChildsCount<T>() where T : DynamicControl
    {
        int count = 0;
        foreach (var child in _childs)
            if (child is T)
                count++;
        return count;
    }

    /// <summary>The first descendant of type T, depth first.</summary>
    public T FindChild<T>() where T : DynamicControl
    {
        foreach (var child in _childs)
        {
            var typed = child as T;
            if (typed != null)
                return typed;
            typed = child.FindChild<T>();
            if (typed != null)
                return typed;
        }
        return null;
    }

    public T FindParent<T>() where T : DynamicControl
    {
        for (var control = Parent; control != null; control = control.Parent)
        {
            var typed = control as T;
            if (typed != null)
                return typed;
        }
        return null;
    }

    public void CleanChilds()
    {
        LockUpdate(true);
        foreach (var child in _childs.ToArray())
            child.Clean();
        _childs.Clear();
        LockUpdate(false);
    }

    #endregion

    #region Data

    public T GetData<T>(string key)
    {
        var data = Data;
        return data != null ? data.Get<T>(key) : default(T);
    }

    #endregion

    #region Life

    /// <summary>Loads and instantiates the prefab without a parent (the pool prepares controls so).</summary>
    public void InitializeResource()
    {
        if (Instance)
            return;

        var prefab = Resources.Load<GameObject>(PrefabPath);

        Instance = prefab ? (GameObject)Object.Instantiate(prefab) : new GameObject();
        Instance.name = PrefabName;
        UIWidget = Instance.GetComponent<UIWidget>();
        if (!UIWidget)
            UIWidget = Instance.AddComponent<UIWidget>();
        // Only a prefab that has one sizes itself by a controller (a blank placeholder would add one). Without
        // one, the control's code still sets its parameters on a blank one that, as a missing reference does
        // in the engine, counts as none.
        var controllers = Instance.GetComponents<PreferableSizeController>();
        _preferableSizeController = controllers.Length > 0 ? controllers[0] : Instance.AddComponent<PreferableSizeController>();
        if (controllers.Length == 0)
            Object.DestroyImmediate(_preferableSizeController);

        _nativeWidgets.Clear();
        foreach (var widget in Instance.GetComponentsInChildren<UIWidget>(true))
            _nativeWidgets.Add(new NativeWidget { Widget = widget, Depth = widget.depth });
    }

    protected void CreateInternal(PanelData data)
    {
        if (IsCreated)
            return;
        if (data != null)
            _data = data;

        IsCleaning = false;
        _creating = true;
        InitializeResource();
        AttachTo(Parent != null ? Parent.ContentTransform : RootTransform);
        IsCreated = true;
        ApplyActive();

        if (RequireContextBinding)
        {
            var root = Instance.GetComponent<NguiRootContext>();
            if (root)
                root.SetContext(this);
        }

        UpdateControlsDepth();
        SubscribeFrame();

        LockUpdate(true);
        // Children added before this control was created are created now, in their places.
        var pending = _childs.ToArray();
        _childs.Clear();
        foreach (var child in pending)
            child.Parent = null;
        CreateControls();
        for (int i = 0; i < pending.Length; i++)
            AddChild(pending[i], i);
        // Controls made while an outer one is being made are reset once it is made (a tab control gets its tabs first).
        _resetPending = true;
        var outer = Parent;
        while (outer != null && !outer._creating)
            outer = outer.Parent;
        if (outer == null)
            ResetCreated();
        _creating = false;
        _needUpdate = true;
        LockUpdate(false);
    }

    /// <summary>Where a control without a parent goes: panels go under the panels' root.</summary>
    protected virtual Transform RootTransform
    {
        get { return null; }
    }

    private void AttachTo(Transform parent)
    {
        if (!Instance)
            return;
        Instance.transform.parent = parent;
        Instance.transform.localPosition = Vector3.zero;
        Instance.transform.localScale = Vector3.one;
    }

    private void ApplyActive()
    {
        if (Instance)
            Instance.SetActive(_visible && _weakVisible);
    }

    protected virtual void CreateControls()
    {
    }

    protected virtual void UpdateControls()
    {
    }

    protected virtual void Reset()
    {
    }

    private void ResetCreated()
    {
        foreach (var child in _childs.ToArray())
            child.ResetCreated();
        if (!_resetPending)
            return;
        _resetPending = false;
        Reset();
    }

    protected virtual void FrameUpdate()
    {
    }

    protected virtual void FrameLateUpdate()
    {
    }

    protected virtual void VisibleChanged()
    {
    }

    protected virtual void RectChanged()
    {
    }

    protected virtual void CustomUpdateLayout()
    {
    }

    protected virtual void PostUpdateLayout()
    {
    }

    protected virtual void SetWeakVisible(bool visible)
    {
        if (_weakVisible == visible)
            return;
        _weakVisible = visible;
        ApplyActive();
    }

    /// <summary>Starts the control hidden without the notifications of Visible.</summary>
    protected void HideUntilShown()
    {
        _visible = false;
        ApplyActive();
    }

    internal void ApplyWeakVisible(bool visible)
    {
        SetWeakVisible(visible);
    }

    /// <summary>Gives every widget of the prefab its own depth above the control's base depth.</summary>
    protected virtual void UpdateControlsDepth()
    {
        foreach (var widget in _nativeWidgets)
        {
            if (widget.Widget)
                widget.Widget.depth = _depth + widget.Depth;
        }
    }

    private int MaxNativeDepth()
    {
        int max = 0;
        foreach (var widget in _nativeWidgets)
            max = Math.Max(max, widget.Depth);
        return max;
    }

    public virtual void Pooled()
    {
    }

    public virtual void Unpooled()
    {
    }

    public void LockUpdate(bool Lock = true)
    {
        if (Lock)
        {
            _lockCount++;
            return;
        }
        if (_lockCount > 0)
            _lockCount--;
        if (_lockCount == 0 && (_updatePending || _needUpdate) && !_creating)
        {
            _updatePending = false;
            Update();
        }
    }

    /// <summary>Asks for an Update at the next frame (or when the lock is released).</summary>
    protected void RequestUpdate()
    {
        _needUpdate = true;
    }

    /// <summary>Refreshes the control's values and lays its children out.</summary>
    public void Update()
    {
        if (!IsCreated || IsCleaning)
            return;
        if (IsUpdateLocked)
        {
            _updatePending = true;
            return;
        }
        _needUpdate = false;
        _updatePending = false;

        UpdateControls();
        if (!IsCreated)
            return;
        UpdateLayout();
    }

    public void UpdateVerticalLayout()
    {
        if (IsCreated)
            LayoutLinear(true);
    }

    protected virtual void UpdateLayout()
    {
        switch (_layoutType)
        {
            case LayoutType.Vertical:
                LayoutLinear(true);
                break;
            case LayoutType.Horizontal:
                LayoutLinear(false);
                break;
            default:
                LayoutFree();
                break;
        }
        CustomUpdateLayout();
        PostUpdateLayout();
    }

    /// <summary>A flexible child fills the content; the others keep their place and size.</summary>
    private void LayoutFree()
    {
        var content = ContentWidget;
        int width = content ? content.width : 0;
        int height = content ? content.height : 0;
        Vector2 topLeft = TopLeftOf(content, width, height);
        foreach (var child in _childs.ToArray())
        {
            if (!child.IsCreated || child.Parent != this)
                continue;
            if (child.Visible && !child.ExcludeFromLayout && (child.IsFlexibleWidth || child.IsFlexibleHeight))
            {
                var size = child.PreferableSize;
                int w = child.IsFlexibleWidth && size.X <= 0 ? width : size.X;
                int h = child.IsFlexibleHeight && size.Y <= 0 ? height : size.Y;
                child.SetPositionAndRect((int)topLeft.x + (width - w) / 2, (int)topLeft.y - (height - h) / 2, w, h);
            }
            else
            {
                child.Update();
            }
        }
    }

    /// <summary>
    /// Stacks the visible children from the top (vertical) or the left (horizontal) of the content:
    /// each fixed child takes its preferable length, the flexible ones share what is left, and across
    /// the axis a flexible child fills the content while a fixed one is centered.
    /// </summary>
    private void LayoutLinear(bool vertical)
    {
        var content = ContentWidget;
        int width = content ? content.width : 0;
        int height = content ? content.height : 0;
        int total = vertical ? height : width;

        var childs = new List<DynamicControl>();
        foreach (var child in _childs)
        {
            if (child.IsCreated && child.Visible && !child.ExcludeFromLayout)
                childs.Add(child);
        }

        var sizes = new Point[childs.Count];
        int used = 0, flexible = 0;
        for (int i = 0; i < childs.Count; i++)
        {
            var child = childs[i];
            sizes[i] = child.PreferableSize;
            int length = vertical ? sizes[i].Y : sizes[i].X;
            bool isFlexible = vertical ? child.IsFlexibleHeight : child.IsFlexibleWidth;
            if (isFlexible && length <= 0)
                flexible++;
            else
                used += Math.Max(0, length);
        }

        int free = Math.Max(0, total - used);
        int share = flexible > 0 ? free / flexible : 0;
        if (flexible == 0 && total <= 0)
        {
            // A container without its own size grows to its content.
            if (vertical)
                height = used;
            else
                width = used;
        }

        Vector2 topLeft = TopLeftOf(content, width, height);
        int offset = flexible == 0 ? (int)(free * _layoutAlign) : 0;
        for (int i = 0; i < childs.Count; i++)
        {
            var child = childs[i];
            bool flexAlong = vertical ? child.IsFlexibleHeight : child.IsFlexibleWidth;
            bool flexAcross = vertical ? child.IsFlexibleWidth : child.IsFlexibleHeight;
            int length = vertical ? sizes[i].Y : sizes[i].X;
            if (flexAlong && length <= 0)
                length = share;
            int across = vertical ? sizes[i].X : sizes[i].Y;
            int space = vertical ? width : height;
            if (flexAcross || across <= 0)
                across = space;

            int shift = (space - across) / 2;
            if (vertical)
                child.SetPositionAndRect((int)topLeft.x + shift, (int)topLeft.y - offset, across, length);
            else
                child.SetPositionAndRect((int)topLeft.x + offset, (int)topLeft.y - shift, length, across);
            offset += length;
        }

        foreach (var child in _childs)
        {
            if (child.IsCreated && child.Visible && child.ExcludeFromLayout)
                child.Update();
        }
    }

    /// <summary>The widget whose rect the children fill: the content's own widget, else this one's.</summary>
    protected UIWidget ContentWidget
    {
        get
        {
            var content = ContentTransform;
            if (content && Instance && content != Instance.transform)
            {
                var widget = content.GetComponent<UIWidget>();
                if (widget)
                    return widget;
            }
            return UIWidget;
        }
    }

    private static Vector2 TopLeftOf(UIWidget widget, int width, int height)
    {
        float x = 0, y = 0;
        if (widget)
        {
            if (!Client.Utils.Helper.IsLeftAnchor(widget))
                x = Client.Utils.Helper.IsRightAnchor(widget) ? -width : -width / 2f;
            if (!Client.Utils.Helper.IsTopAnchor(widget))
                y = Client.Utils.Helper.IsBottomAnchor(widget) ? height : height / 2f;
        }
        return new Vector2(x, y);
    }

    /// <summary>
    /// Puts the control's top left corner at (x, y) of its parent's content and gives it the size
    /// w x h (a negative size keeps the current one), then updates it if asked.
    /// </summary>
    public virtual void SetPositionAndRect(int x, int y, int w = -1, int h = -1, bool update = true)
    {
        if (!Instance)
            return;

        bool changed = false;
        if (UIWidget)
        {
            if (w >= 0 && UIWidget.width != w)
            {
                UIWidget.width = w;
                changed = true;
            }
            if (h >= 0 && UIWidget.height != h)
            {
                UIWidget.height = h;
                changed = true;
            }
        }

        float px = 0, py = 0;
        if (UIWidget)
        {
            int width = UIWidget.width, height = UIWidget.height;
            if (!Client.Utils.Helper.IsLeftAnchor(UIWidget))
                px = Client.Utils.Helper.IsRightAnchor(UIWidget) ? width : width / 2f;
            if (!Client.Utils.Helper.IsTopAnchor(UIWidget))
                py = Client.Utils.Helper.IsBottomAnchor(UIWidget) ? -height : -height / 2f;
        }
        Instance.transform.localPosition = new Vector3(x + px, y + py, 0);

        if (changed)
            RectChanged();
        if (update)
            Update();
    }

    public void SetRect(int w, int h)
    {
        if (!UIWidget)
            return;
        bool changed = UIWidget.width != w || UIWidget.height != h;
        UIWidget.width = w;
        UIWidget.height = h;
        if (changed)
            RectChanged();
    }

    public void UpdateAnchors()
    {
        if (!Instance)
            return;
        foreach (var rect in Instance.GetComponentsInChildren<UIRect>(true))
            rect.UpdateAnchors();
    }

    private void SubscribeFrame()
    {
        if (_frameSubscribed || PanelManager.Instance == null)
            return;
        _frameSubscribed = true;
        PanelManager.Instance.FrameUpdate += FrameUpdateHandler;
        PanelManager.Instance.FrameLateUpdate += FrameLateUpdateHandler;
    }

    private void UnsubscribeFrame()
    {
        if (!_frameSubscribed)
            return;
        _frameSubscribed = false;
        if (PanelManager.Instance == null)
            return;
        PanelManager.Instance.FrameUpdate -= FrameUpdateHandler;
        PanelManager.Instance.FrameLateUpdate -= FrameLateUpdateHandler;
    }

    private void FrameUpdateHandler()
    {
        if (!IsCreated || IsCleaning)
            return;
        if (_needUpdate && !IsUpdateLocked)
            Update();
        if (IsCreated)
            FrameUpdate();
    }

    private void FrameLateUpdateHandler()
    {
        if (IsCreated && !IsCleaning)
            FrameLateUpdate();
    }

    /// <summary>Drops the textures that bindings of this control hold.</summary>
    public void CleanTextures()
    {
        if (!Instance)
            return;
        foreach (var texture in Instance.GetComponentsInChildren<UITexture>(true))
            texture.mainTexture = null;
    }

    /// <summary>Destroys the control's object and its children's and takes it out of its parent.</summary>
    public virtual void Clean()
    {
        IsCleaning = true;
        UnsubscribeFrame();

        foreach (var child in _childs.ToArray())
            child.Clean();
        _childs.Clear();

        if (Parent != null)
            Parent.RemoveChild(this);

        if (Instance)
            Object.Destroy(Instance);
        Instance = null;
        UIWidget = null;
        _preferableSizeController = null;
        _nativeWidgets.Clear();
        bool wasCreated = IsCreated;
        IsCreated = false;
        _lockCount = 0;
        _needUpdate = _updatePending = false;

        if (wasCreated && Cleaned != null)
            Cleaned();
    }

    #endregion

    #region Images

    /// <summary>
    /// Loads the texture at a resource path into the property (none for an empty path). The
    /// resources are at hand here, so an asynchronous load completes at once.
    /// </summary>
    public void SetImage(Property<Texture2D> property, string path = null, bool async = true)
    {
        if (property == null)
            return;
        property.SetValue(string.IsNullOrEmpty(path) ? null : Resources.Load<Texture2D>(ResourcePath(path)));
    }

    /// <summary>The same for a sprite property (hero and unit models).</summary>
    public void SetImage(Property<Sprite> property, string path, bool async = true)
    {
        if (property == null)
            return;
        property.SetValue(string.IsNullOrEmpty(path) ? null : Resources.Load<Sprite>(ResourcePath(path)));
    }

    public void SetImageFromResource(Property<Texture2D> property, string path, bool async = true, bool cache = false)
    {
        SetImage(property, path, async);
    }

    private static string ResourcePath(string path)
    {
        int dot = path.LastIndexOf('.');
        int slash = path.LastIndexOf('/');
        return dot > slash ? path.Substring(0, dot) : path;
    }

    #endregion
}
