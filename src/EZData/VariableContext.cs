/*
 * Holds a replaceable value that bindings resolve paths against. Assigning Value gathers the
 * current dependent bindings, stores the new value, tells each binding to rebind, and then raises
 * OnChange.
 */
using System.Collections.Generic;

namespace EZData
{
    ///<summary>
    /// Context that wraps an object that may implement an arbitrary interface.
    ///</summary>
    public class VariableContext<T> : VariableContext
    {
        public VariableContext(T value = default(T))
        {
            _value = value;
        }

        /// <summary>
        /// The handler is subscribed but not called for the initial value.
        /// </summary>
        public VariableContext(T value, VariableContextChangeDelegate onChange) : this(value)
        {
            OnChange += onChange;
        }

        /// <summary>
        /// Null unless the value is itself a Context.
        /// </summary>
        public override Context BaseValue {
            get { return _value as Context; }
        }

        public T Value
        {
            get { return _value; }
            set
            {
                List<IBinding> dependencies = GetDependenciesAndCleanup();
                
                _value = value;
                
                // Bindings are told only after _value is replaced, so they read the new value.
                foreach (IBinding binding in dependencies) {
                    try
                    {
                        binding.OnContextChange();
                    }
                    catch (UnityEngine.MissingReferenceException)
                    {
                        // Ignored, may be thrown from binding that has since been destroyed.
                    }
                }

                InvokeOnChange();
            }
        }


        T _value;
    }
}
