/*
 * Replaces EZData's typed property and marker types (the parts src/EZData doesn't hold), written
 * from their callers: Property<T> keeps a value and raises OnChange when it changes;
 * IBindingPathTarget marks what a binding path can end on; EzPropertyAttribute and
 * DCMethodAttribute mark members that bindings may reach.
 */
using System;
using System.Collections.Generic;

namespace EZData
{
    public interface IBindingPathTarget
    {
    }

    public class Property<T> : Property
    {
        private T _value;

        public Property()
        {
        }

        public Property(T value)
        {
            _value = value;
        }

        public T GetValue()
        {
            return _value;
        }

        // Raises OnChange only when the new value differs from the one held.
        public virtual void SetValue(T value)
        {
            if (EqualityComparer<T>.Default.Equals(_value, value))
                return;
            _value = value;
            OnValueChanged();
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class EzPropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class DCMethodAttribute : Attribute
    {
    }
}
