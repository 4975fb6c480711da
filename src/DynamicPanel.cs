/*
 * A control that PanelManager opens, stacks and closes: its prefab (GUI/Dynamics/Panels/<name>)
 * goes under the panels' root, it keeps the PanelData it was opened with (so a panel cleaned under
 * another one can be created again from it), lays its children out from the top, and fills the
 * panels' rect unless its PreferableSize asks for less. It is created hidden; PanelManager shows it
 * a few frames later.
 */
using UnityEngine;

public class DynamicPanel : DynamicControl
{
    public const string PanelsPath = "GUI/Dynamics/Panels/";

    private bool _allowUpdate = true;

    public event EmptyHandler Opened;

    public DynamicPanel(string prefabName) : base(string.IsNullOrEmpty(prefabName) ? "EmptyPanel" : prefabName)
    {
        _layoutType = LayoutType.Vertical;
    }

    protected override string PrefabPath
    {
        get { return PanelsPath + PrefabName; }
    }

    protected override Transform RootTransform
    {
        get { return PanelManager.Instance != null ? PanelManager.Instance.PanelsRoot : null; }
    }

    public int OrderIndex { get; set; }

    /// <summary>Stays visible over the load screen.</summary>
    public bool Topmost { get; set; }

    /// <summary>Keeps the panel when another full panel opens over it.</summary>
    public bool DontCleanPanel { get; set; }

    public UIPanel UIPanel
    {
        get { return Instance ? Instance.GetComponent<UIPanel>() : null; }
    }

    /// <summary>While false the panel and its controls defer their updates.</summary>
    public bool AllowUpdate
    {
        get { return _allowUpdate; }
        set
        {
            if (_allowUpdate == value)
                return;
            _allowUpdate = value;
            LockUpdate(!value);
        }
    }

    /// <summary>A panel fills the panels' rect unless it asks for a size.</summary>
    public override Point PreferableSize
    {
        get { return _preferableSizeController ? base.PreferableSize : new Point(); }
    }

    public void Create(PanelData data)
    {
        if (IsCreated)
            return;
        HideUntilShown();
        CreateInternal(data ?? _data ?? new PanelData());
        var panel = UIPanel;
        if (panel)
            panel.depth = OrderIndex * 10;
    }

    /// <summary>Handles the back button itself when it returns true; the panel then stays.</summary>
    public virtual bool Back()
    {
        return false;
    }

    public void FireOpened()
    {
        if (Opened != null)
            Opened();
    }

    /// <summary>Places the panel in the panels' rect with the size it prefers.</summary>
    public void UpdatePosition()
    {
        if (!Instance)
            return;
        Rect rect = PanelManager.Instance != null ? PanelManager.Instance.PanelRect : new Rect(0, 0, PanelManager.BaseWidth, 1024);
        var size = PreferableSize;
        int w = size.X > 0 ? size.X : (int)rect.width;
        int h = size.Y > 0 ? size.Y : (int)rect.height;
        SetPositionAndRect(-w / 2, h / 2, w, h, false);

        var content = ContentWidget;
        if (content && content != UIWidget)
        {
            content.width = w;
            content.height = h;
        }
    }

    protected override void UpdateLayout()
    {
        UpdatePosition();
        base.UpdateLayout();
    }
}
