/*
 * A tooltip shared by the clickable targets of a block. RegisterTarget hooks a target's button:
 * a click makes it the ActiveTarget and calls the owner's handler, which fills the hint with
 * SetData (its "text"); the hint then shows at the target's main object, over the given parent at
 * the given depth. A second click on the same target hides it. Clean unhooks every target.
 */
using System.Collections.Generic;
using EZData;
using UnityEngine;

/// <summary>
/// The hint view itself is built lazily by the first SetData and is reused for every target after
/// that.
/// </summary>
public class HintControl
{
    public class HintTarget
    {
        public int Id;
        public GameObject Target;
        public GameObject Main;
        public DynamicControl Owner;
        public EmptyHandler Click;
        public EmptyHandler Hidden;
        public float SizeOffset;
        public int MaxWidth;
        /// <summary>
        /// This is the exact delegate added to the target's button, kept so Unhook can remove it
        /// and no other listener.
        /// </summary>
        internal EventDelegate Delegate;
    }

    private class HintView : DynamicControl
    {
        private readonly Transform _root;

        public HintView(Transform root, string prefabName) : base(prefabName)
        {
            _root = root;
            RequireContextBinding = true;
        }

        /// <summary>
        /// Gives the view the hint's parent as its root, so the view is built under that parent's
        /// transform.
        /// </summary>
        protected override Transform RootTransform
        {
            get { return _root; }
        }

        public void Show()
        {
            CreateInternal(null);
        }

        private readonly Property<string> _privateTextProperty = new Property<string>();

        public Property<string> TextProperty
        {
            get { return _privateTextProperty; }
        }

        public string Text
        {
            get { return TextProperty.GetValue(); }
            set { TextProperty.SetValue(value); }
        }
    }

    /// <summary>
    /// This width (pixels) is used when a target was registered without a MaxWidth above 0.
    /// </summary>
    private const int DefaultWidth = 400;

    private readonly GameObject _parent;
    private readonly int _depth;
    private readonly List<HintTarget> _targets = new List<HintTarget>();
    private HintView _view;
    private int _nextId;

    public event EmptyHandler ShowEvent;

    public HintControl(GameObject parent, int depth = 50)
    {
        _parent = parent;
        _depth = depth;
    }

    /// <summary>
    /// The position argument is not used, so this hint always gets depth 50.
    /// </summary>
    public HintControl(GameObject parent, HintPosition position) : this(parent, 50)
    {
    }

    /// <summary>The prefab of the tooltip.</summary>
    protected virtual string ViewPrefabName
    {
        get { return "Common/HintControl"; }
    }

    public List<HintTarget> Targets
    {
        get { return _targets; }
    }

    public HintTarget ActiveTarget { get; private set; }

    public bool IsShown
    {
        // This is true only when the view has been built and is visible; Hide leaves it built and
        // only makes it invisible.
        get { return _view != null && _view.IsCreated && _view.Visible; }
    }

    public void RegisterTarget(GameObject target, GameObject main, DynamicControl owner, System.Action click,
        EmptyHandler hidden = null, float hintSizeOffset = 5f, int hintID = -1, int maxWidth = -1)
    {
        // Unity's bool test is also false for a destroyed object, so no target is registered for
        // it.
        if (!target)
            return;
        // Any earlier registration of the same object is removed first, so each object has only
        // one entry and one click listener.
        UnregisterTarget(target);

        // An id of 0 or more is kept as given; any other value takes the next automatic number.
        // Main falls back to the target itself.
        var hint = new HintTarget
        {
            Id = hintID >= 0 ? hintID : _nextId++,
            Target = target,
            Main = main ? main : target,
            Owner = owner,
            Click = click != null ? new EmptyHandler(click) : null,
            Hidden = hidden,
            SizeOffset = hintSizeOffset,
            MaxWidth = maxWidth
        };
        _targets.Add(hint);
        Hook(hint);
    }

    /// <summary>Unhooks one target, or all of them without an argument.</summary>
    public void UnregisterTarget(GameObject target = null)
    {
        // The loop runs backwards so RemoveAt does not skip the entry that follows. A null target
        // matches every entry.
        for (int i = _targets.Count - 1; i >= 0; i--)
        {
            var hint = _targets[i];
            if (target != null && hint.Target != target)
                continue;
            Unhook(hint);
            _targets.RemoveAt(i);
            // If the hint being removed is the one shown, the hint is hidden, and that target's
            // Hidden callback runs.
            if (ActiveTarget == hint)
                Hide();
        }
    }

    /// <summary>Unhooks the target registered with that id.</summary>
    public void UnregisterTarget(int id)
    {
        // This goes through the object-based overload, so the entry is unhooked and hidden in the
        // same way.
        var hint = _targets.Find(h => h.Id == id);
        if (hint != null)
            UnregisterTarget(hint.Target);
    }

    /// <summary>Hooks the targets again (after their objects were rebuilt).</summary>
    public void UpdateEvents()
    {
        // Each old delegate is removed before a new one is added, so a target never holds two
        // listeners from this hint.
        foreach (var hint in _targets)
        {
            Unhook(hint);
            Hook(hint);
        }
    }

    /// <summary>Shows data's "text" at the active target.</summary>
    public void SetData(PanelData data)
    {
        var target = ActiveTarget;
        if (target == null || _parent == null)
            return;

        // The view is built again when it has never been built or when it was cleaned.
        if (_view == null || !_view.IsCreated)
        {
            _view = new HintView(_parent.transform, ViewPrefabName);
            _view.Show();
        }
        _view.Text = data != null ? data.Get<string>("text") : null;
        _view.Visible = true;

        int width = target.MaxWidth > 0 ? target.MaxWidth : DefaultWidth;
        var position = PositionIn(target.Main.transform, _parent.transform);
        int height = _view.UIWidget ? _view.UIWidget.height : 0;
        // The hint is centred horizontally on the target's main object and raised by SizeOffset
        // plus its own height. For example, a target at (100, 20) with width 400, offset 5 and
        // height 60 gives x = 100 − 200 = −100 and y = 20 + 5 + 60 = 85.
        _view.SetPositionAndRect((int)position.x - width / 2, (int)(position.y + target.SizeOffset) + height, width, -1);
        if (_view.UIWidget)
            _view.UIWidget.depth = _depth;

        if (ShowEvent != null)
            ShowEvent();
    }

    public void Hide()
    {
        var target = ActiveTarget;
        // ActiveTarget is cleared before Hidden runs, so the callback sees no active target.
        ActiveTarget = null;
        if (_view != null && _view.IsCreated)
            _view.Visible = false;
        if (target != null && target.Hidden != null)
            target.Hidden();
    }

    public void Clean()
    {
        // Targets are unhooked first; if one of them is active, its Hidden callback runs while the
        // view still exists.
        UnregisterTarget();
        if (_view != null)
            _view.Clean();
        _view = null;
        ActiveTarget = null;
        ShowEvent = null;
    }

    private void Hook(HintTarget hint)
    {
        var button = hint.Target.GetComponent<UIButton>();
        // A target with no UIButton gets one added, so that it can receive clicks.
        if (!button)
            button = hint.Target.AddComponent<UIButton>();
        hint.Delegate = new EventDelegate(() => TargetClicked(hint));
        button.onClick.Add(hint.Delegate);
    }

    private static void Unhook(HintTarget hint)
    {
        // A destroyed target has no button left to detach from, so nothing is done for it.
        if (hint.Delegate == null || !hint.Target)
            return;
        var button = hint.Target.GetComponent<UIButton>();
        if (button)
            button.onClick.Remove(hint.Delegate);
        hint.Delegate = null;
    }

    private void TargetClicked(HintTarget hint)
    {
        // A click on the target whose hint is showing closes the hint. Any other click makes that
        // target active and calls the owner's handler, which is expected to call SetData.
        if (ActiveTarget == hint && IsShown)
        {
            Hide();
            return;
        }
        ActiveTarget = hint;
        if (hint.Click != null)
            hint.Click();
    }

    private static Vector3 PositionIn(Transform child, Transform root)
    {
        var position = Vector3.zero;
        // This adds up the localPosition of each transform from the child up to the root, without
        // the root itself. Parent scale and rotation are not applied.
        for (var t = child; t && t != root; t = t.parent)
            position += t.localPosition;
        return position;
    }
}
