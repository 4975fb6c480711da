/*
 * Pushes a float model property into the alpha of the UIRect on this object, model to view only:
 * Bind finds the property at Path and subscribes OnChange, Unbind detaches it, and Awake caches
 * the UIRect.
 */
using UnityEngine;

[AddComponentMenu("NGUI/NData/Alpha Binding")]
[System.Serializable]
public class NguiAlphaBinding : NguiBinding
{
    bool _ignoreChanges;
    EZData.Property<float> _property;
    UIRect _rect;

    public override void Awake()
    {
        base.Awake();
        _rect = GetComponent<UIRect>();
    }

    protected override void Unbind()
    {
        if (_property != null) {
            _property.OnChange -= OnChange;
            _property = null;
        }
    }

    protected override void Bind()
    {
        var tempContext = GetContext(Path);
        if (tempContext == null) {
            Debug.LogWarning("NguiColorBinding.UpdateBinding - context is null");
            return;
        }

        _property = tempContext.FindProperty<float>(Path, this);
        if (_property != null) {
            _property.OnChange += OnChange;
            // Runs once right after subscribing so the view shows the current value without
            // waiting for the next change.
            OnChange();
        }
    }

    protected override void OnChange()
    {
        if (_property == null) {
            return;
        }


        if (_rect != null) {
            _rect.alpha = _property.GetValue();
        }
             

    }
}
