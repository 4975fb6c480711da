/*
 * Replaces EZData's Context, IContext and the VariableContext base, written from their callers:
 * a context is a view model whose members bindings reach by dotted paths. A path segment "Name"
 * finds the member "NameProperty" (a Property), "NameEzVariableContext" (a VariableContext, whose
 * value the rest of the path is resolved on) or "Name" itself (a property, field, Collection,
 * sub-context or method). Bindings that resolved through a VariableContext are told to rebind
 * when its value is replaced.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace EZData
{
    public interface IContext
    {
        Delegate FindCommand(string path, IBinding binding);

        Property<T> FindProperty<T>(string path, IBinding binding);

        Property<int> FindEnumProperty(string path, IBinding binding);

        Collection FindCollection(string path, IBinding binding);
    }

    public abstract class VariableContext : IBindingPathTarget
    {
        private readonly List<IBinding> _dependencies = new List<IBinding>();

        public event VariableContextChangeDelegate OnChange;

        public abstract Context BaseValue { get; }

        internal void AddDependency(IBinding binding)
        {
            if (binding != null && !_dependencies.Contains(binding))
                _dependencies.Add(binding);
        }

        // Hands back the bindings that resolved through this context, leaving out destroyed
        // ones, and forgets them: each registers again when it rebinds.
        protected List<IBinding> GetDependenciesAndCleanup()
        {
            var result = new List<IBinding>();
            foreach (var binding in _dependencies)
            {
                var obj = binding as UnityEngine.Object;
                if (binding == null || (obj is UnityEngine.Object && obj == null))
                    continue;
                result.Add(binding);
            }
            _dependencies.Clear();
            return result;
        }

        protected void InvokeOnChange()
        {
            if (OnChange != null)
                OnChange();
        }
    }

    public abstract class Context : IContext, IBindingPathTarget
    {
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy;

        #region IContext

        public Delegate FindCommand(string path, IBinding binding)
        {
            return Find<Delegate>(this, path, binding, NodeToDelegate0);
        }

        public Property<T> FindProperty<T>(string path, IBinding binding)
        {
            return FindProperty<T>((object)this, path, binding);
        }

        public Property<int> FindEnumProperty(string path, IBinding binding)
        {
            return Find<Property<int>>(this, path, binding, NodeToEnumProperty);
        }

        public Collection FindCollection(string path, IBinding binding)
        {
            return Find<Collection>(this, path, binding, NodeToCollection);
        }

        #endregion

        // Resolves all but the last segment of the path on root, then hands the object reached
        // and the last segment to the converter.
        public static T Find<T>(object root, string path, IBinding binding, Func<object, string, T> converter) where T : class
        {
            if (root == null || string.IsNullOrEmpty(path))
                return null;
            var segments = path.Split('.');
            object current = root;
            for (int i = 0; i < segments.Length - 1 && current != null; i++)
                current = Step(current, segments[i], binding);
            if (current == null)
                return null;
            return converter(current, segments[segments.Length - 1]);
        }

        public static Property<T> FindProperty<T>(object root, string path, IBinding binding)
        {
            return Find<Property<T>>(root, path, binding, NodeToProperty<T>);
        }

        public static Property FindProperty(object root, string path, IBinding binding)
        {
            return Find<Property>(root, path, binding, (owner, name) => Member(owner, name + "Property") as Property ?? Member(owner, name) as Property);
        }

        public static Property<T> NodeToProperty<T>(object owner, string name)
        {
            return Member(owner, name + "Property") as Property<T> ?? Member(owner, name) as Property<T>;
        }

        // A Property of an enum type is offered as a Property<int> that reads and writes it.
        public static Property<int> NodeToEnumProperty(object owner, string name)
        {
            var node = Member(owner, name + "Property") ?? Member(owner, name);
            var asInt = node as Property<int>;
            if (asInt != null)
                return asInt;
            if (node == null)
                return null;
            var type = node.GetType();
            while (type != null && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Property<>)))
                type = type.BaseType;
            if (type == null || !type.GetGenericArguments()[0].IsEnum)
                return null;
            var adapter = typeof(EnumProperty<>).MakeGenericType(type.GetGenericArguments()[0]);
            return (Property<int>)Activator.CreateInstance(adapter, node);
        }

        public static Collection NodeToCollection(object owner, string name)
        {
            return Member(owner, name) as Collection ?? Member(owner, name + "Collection") as Collection;
        }

        // A method with up to two parameters becomes a Command, Command1 or Command2.
        public static Delegate NodeToDelegate0(object owner, string name)
        {
            MethodInfo method = null;
            foreach (var m in owner.GetType().GetMethods(Members))
            {
                if (m.Name == name && m.GetParameters().Length <= 2 && !m.IsGenericMethodDefinition)
                {
                    method = m;
                    break;
                }
            }
            if (method == null)
                return null;
            switch (method.GetParameters().Length)
            {
                case 0:
                    return (Command)(() => method.Invoke(owner, null));
                case 1:
                    return (Command1)(arg => method.Invoke(owner, new[] { arg }));
                default:
                    return (Command2)((arg1, arg2) => method.Invoke(owner, new[] { arg1, arg2 }));
            }
        }

        private static object Step(object current, string segment, IBinding binding)
        {
            var variable = Member(current, segment + "EzVariableContext") as VariableContext;
            if (variable == null)
                variable = Member(current, segment) as VariableContext;
            if (variable != null)
            {
                variable.AddDependency(binding);
                return variable.BaseValue;
            }
            var property = Member(current, segment + "Property") as Property;
            if (property != null)
            {
                var getValue = property.GetType().GetMethod("GetValue", Type.EmptyTypes);
                return getValue == null ? null : getValue.Invoke(property, null);
            }
            return Member(current, segment);
        }

        private static object Member(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var prop = type.GetProperty(name, Members | BindingFlags.DeclaredOnly);
                if (prop != null && prop.GetIndexParameters().Length == 0 && prop.CanRead)
                    return prop.GetValue(owner, null);
                var field = type.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (field != null)
                    return field.GetValue(owner);
            }
            return null;
        }

        private class EnumProperty<TEnum> : Property<int> where TEnum : struct
        {
            private readonly Property<TEnum> _source;

            public EnumProperty(Property<TEnum> source)
            {
                _source = source;
                base.SetValue(Convert.ToInt32(source.GetValue()));
                source.OnChange += () => base.SetValue(Convert.ToInt32(_source.GetValue()));
            }

            public override void SetValue(int value)
            {
                _source.SetValue((TEnum)Enum.ToObject(typeof(TEnum), value));
            }
        }
    }
}
