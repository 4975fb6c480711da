/*
 * Keeps a UIToggle's checked state and a boolean model value in step: Update polls the toggle and
 * sends changes to the model, and ApplyNewValue writes model changes back.
 */
using UnityEngine;

[AddComponentMenu("NGUI/NData/Checked Binding")] 
[System.Serializable]
public class NguiCheckedBinding : NguiBooleanBinding
{
    UIToggle _toggle;
    bool _prevState;
    bool _ignoreChanges;

    public override void Awake()
    {
        base.Awake();
        _toggle = gameObject.GetComponent<UIToggle>();
    }

    void Update()
    {
        if (_toggle != null && _prevState != _toggle.value)
        {
            _prevState = _toggle.value;

            // Set around the model write so that any ApplyNewValue call it triggers is ignored
            // instead of writing back to the toggle.
            _ignoreChanges = true;
            ApplyInputValue(_toggle.value);
            _ignoreChanges = false;
        }
        
    }

    protected override void ApplyNewValue(bool newValue)
    {
        if (_ignoreChanges)
        {
            return;
        }
        

        if (_toggle != null) {
            _toggle.value = newValue;
        }

  
    }
}
