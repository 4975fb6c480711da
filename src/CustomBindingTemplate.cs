/*
 * Base for bindings to one property of type T. Bind finds the property at Path through the context
 * and subscribes to its changes. OnChange reads the current value and passes it to ApplyNewValue,
 * which subclasses override, and Unbind detaches again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomBindingTemplate<T> : NguiBinding
{
	protected readonly Dictionary <Type, EZData.Property> _properties = new Dictionary<Type, EZData.Property>();

    public override void Awake()
    {
        base.Awake();
        _properties.Add(typeof(T), null);
    }

	protected override void Unbind ()
	{
        base.Unbind();
        foreach (var property in _properties)
		{
		    if (property.Value == null) 
            {
                continue;
            }
            property.Value.OnChange -= OnChange;
		    _properties[property.Key] = null;
		    // Stopping right after the assignment matters: changing the dictionary while
		    // enumerating it would make the next step of the loop throw.
		    break;
		}
	}

	protected override void Bind ()
	{
        base.Bind();
        var context = GetContext(Path);
		if (context != null)
		{
		    _properties[typeof(T)] = context.FindProperty<T>(Path, this);
        }

        foreach (var property in _properties)
        {
            if (property.Value == null) 
            {
                continue;
            }
            property.Value.OnChange += OnChange;
        }
	}
	
	protected override void OnChange ()
	{
        base.OnChange();

        if (!_properties.ContainsKey(typeof(T))) 
        {
            return;
        }

        if (_properties[typeof(T)] == null)
        {
            return;
        }

        // The cast holds because the entry comes from FindProperty<T>.
        var newValue = ((EZData.Property<T>)_properties[typeof(T)]).GetValue();
        ApplyNewValue(newValue);
	}

    protected virtual void ApplyNewValue(T newValue)
    {
    }
    
}
