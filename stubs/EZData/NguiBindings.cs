/*
 * Replaces the NGUI data-binding components that src/ builds on (NguiBaseBinding, NguiBooleanBinding,
 * NguiColorBinding, TwoWayCustomBindingTemplate<T>, NguiDataContext, NguiRootContext, NguiUtils),
 * written from their callers. A binding finds the nearest data context among its object and its
 * parents, binds on Start, rebinds when that context changes, and unbinds when destroyed; paths
 * below an NguiMasterPath get its full path in front.
 */
using System;
using System.Collections.Generic;
using EZData;
using UnityEngine;

public class NguiBaseBinding : MonoBehaviour, IBinding
{
    public virtual IList<string> ReferencedPaths
    {
        get { return new List<string>(); }
    }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
        OnContextChange();
    }

    protected virtual void OnDestroy()
    {
        Unbind();
    }

    public void OnContextChange()
    {
        Unbind();
        Bind();
        OnChange();
    }

    protected virtual void Bind()
    {
    }

    protected virtual void Unbind()
    {
    }

    protected virtual void OnChange()
    {
    }

    // The nearest component on this object or a parent that holds a context.
    protected IContext GetContext(string path)
    {
        return NguiUtils.FindContext(this);
    }
}

public class NguiBooleanBinding : NguiBinding
{
    private Property<bool> _property;

    protected override void Bind()
    {
        var context = GetContext(Path);
        if (context == null)
            return;
        _property = context.FindProperty<bool>(Path, this);
        if (_property != null)
            _property.OnChange += OnChange;
    }

    protected override void Unbind()
    {
        if (_property != null)
        {
            _property.OnChange -= OnChange;
            _property = null;
        }
    }

    protected override void OnChange()
    {
        if (_property != null)
            ApplyNewValue(_property.GetValue());
    }

    protected virtual void ApplyNewValue(bool newValue)
    {
    }

    // Sends a value from the view to the model.
    protected void ApplyInputValue(bool value)
    {
        if (_property != null)
            _property.SetValue(value);
    }
}

public class NguiColorBinding : NguiBinding
{
    // Reads "rrggbb" or "rrggbbaa" (a leading '#' is allowed); anything else gives white.
    public static void HexToColor(string hex, out Color color)
    {
        color = Color.white;
        if (string.IsNullOrEmpty(hex))
            return;
        hex = hex.TrimStart('#');
        if (hex.Length != 6 && hex.Length != 8)
            return;
        uint v;
        if (!uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out v))
            return;
        if (hex.Length == 6)
            v = (v << 8) | 0xff;
        color = new Color(((v >> 24) & 0xff) / 255f, ((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f);
    }
}

namespace NGUI
{
    // The same binding under the namespace some callers name it by.
    public class NguiColorBinding : global::NguiColorBinding
    {
    }
}

// A binding that also sends the view's value to the model: each frame, once bound, it reads GetValue
// and, when that differs from the bound property's value, sets the property (a view that ignores the
// model's value, such as GameObjectBinding's own object, so hands it to the model).
public class TwoWayCustomBindingTemplate<T> : CustomBindingTemplate<T>
{
    private bool _synced;

    public virtual T GetValue()
    {
        return default(T);
    }

    protected override void OnChange()
    {
        base.OnChange();
        _synced = true;
    }

    protected virtual void Update()
    {
        Property property;
        if (!_synced || !_properties.TryGetValue(typeof(T), out property) || property == null)
            return;
        var value = GetValue();
        if (!EqualityComparer<T>.Default.Equals(value, ((Property<T>)property).GetValue()))
            ((Property<T>)property).SetValue(value);
    }
}

// Holds the context that the bindings below it resolve their paths on.
public class NguiDataContext : MonoBehaviour, IContext
{
    private Context _context;

    public Context Context
    {
        get { return _context; }
    }

    public void SetContext(Context context)
    {
        _context = context;
        foreach (var binding in GetComponentsInChildren<NguiBaseBinding>(true))
        {
            if (NguiUtils.FindContext(binding) == this)
                binding.OnContextChange();
        }
        BindParts(context);
    }

    // The context's empty GameObject properties (XProperty) get the part X of the object, as the prefab's
    // GameObjectBindings would give them: only a placeholder prefab hands out a blank part by any name.
    private void BindParts(Context context)
    {
        if (context == null)
            return;
        foreach (var info in context.GetType().GetProperties())
        {
            if (info.PropertyType != typeof(Property<GameObject>) || !info.Name.EndsWith("Property") || info.GetIndexParameters().Length > 0)
                continue;
            var property = info.GetValue(context, null) as Property<GameObject>;
            if (property == null || property.GetValue() != null)
                continue;
            var part = transform.Find(info.Name.Substring(0, info.Name.Length - "Property".Length));
            if (part != null)
                property.SetValue(part.gameObject);
        }
    }

    public Delegate FindCommand(string path, IBinding binding)
    {
        return _context == null ? null : _context.FindCommand(FullPath(path, binding), binding);
    }

    public Property<T> FindProperty<T>(string path, IBinding binding)
    {
        return _context == null ? null : _context.FindProperty<T>(FullPath(path, binding), binding);
    }

    public Property<int> FindEnumProperty(string path, IBinding binding)
    {
        return _context == null ? null : _context.FindEnumProperty(FullPath(path, binding), binding);
    }

    public Collection FindCollection(string path, IBinding binding)
    {
        return _context == null ? null : _context.FindCollection(FullPath(path, binding), binding);
    }

    private string FullPath(string path, IBinding binding)
    {
        var component = binding as Component;
        if (component == null)
            return path;
        var master = component.GetComponentInParent<NguiMasterPath>();
        if (master == null || !master.transform.IsChildOf(transform))
            return path;
        var prefix = master.GetFullPath();
        return string.IsNullOrEmpty(prefix) ? path : prefix + "." + path;
    }
}

public class NguiRootContext : NguiDataContext
{
}

public static class NguiUtils
{
    // The first T on a parent of the object, the object itself left out.
    public static T GetComponentInParentsExcluding<T>(GameObject gameObject) where T : Component
    {
        for (var t = gameObject.transform.parent; t != null; t = t.parent)
        {
            var component = t.GetComponent<T>();
            if (component != null)
                return component;
        }
        return null;
    }

    // Shows or hides the object's widgets and colliders while leaving the object active, so its
    // scripts keep running.
    public static void SetVisible(GameObject gameObject, bool visible)
    {
        foreach (var widget in gameObject.GetComponentsInChildren<UIWidget>(true))
            widget.enabled = visible;
        foreach (var collider in gameObject.GetComponentsInChildren<Collider>(true))
            collider.enabled = visible;
    }

    internal static IContext FindContext(Component from)
    {
        for (var t = from.transform; t != null; t = t.parent)
        {
            foreach (var component in t.GetComponents<MonoBehaviour>())
            {
                var context = component as IContext;
                if (context != null && !ReferenceEquals(component, from))
                    return context;
            }
        }
        return null;
    }
}
