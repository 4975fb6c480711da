// Stands in for the Unity engine: GameObject, a named node that holds components, one of them its Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _asset;       // a loaded prefab: not in the scene, its scripts don't run
        internal bool _placeholder; // a prefab that isn't there: Find and GetComponent(s) add what is asked
        internal bool _keepOnLoad;
        int _wiredDepth;            // how deep a wired blank part lies below the placeholder it serves
        readonly Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            _asset = asset;
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            EngineLoop.Register(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t._gameObject._activeSelf) return false;
                return !IsAsset;
            }
        }

        internal bool IsAsset { get { return _transform.root._gameObject._asset; } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            EngineLoop.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            _components.Add(c);
            if (_placeholder) WirePlaceholder(c);
            EngineLoop.Refresh(c);
            return c;
        }

        // A script on a prefab that isn't there gets its serialized references wired to blank parts,
        // each a child placeholder object, as the editor would have wired them to the prefab's parts;
        // a serialized string starts empty and an array of values gets 8 blank entries.
        void WirePlaceholder(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                foreach (var field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) || field.GetValue(c) != null) continue;
                    Type type = field.FieldType;
                    if (type == typeof(string))
                    {
                        if (!field.IsInitOnly && !field.IsNotSerialized) field.SetValue(c, string.Empty); // the serializer leaves no string null
                    }
                    else if (_wiredDepth >= 2)
                        continue;
                    else if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && Concrete(type) != null))
                    {
                        var part = new GameObject(field.Name, _asset) { _placeholder = true, _wiredDepth = _wiredDepth + 1 };
                        part.transform.parent = transform;
                        field.SetValue(c, type == typeof(GameObject) ? part : (object)part.GetComponent(type));
                    }
                    else if (typeof(Object).IsAssignableFrom(type))
                        field.SetValue(c, Assets.Blank(field.Name, type));
                    else if (type.IsArray && type.GetElementType().IsValueType) // a list of values (colors, sizes): blank entries
                        field.SetValue(c, Array.CreateInstance(type.GetElementType(), 8));
                }
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            // On a placeholder a component that is missing is added and returned; Unity's
            // GetComponent never adds one and gives null.
            if (_placeholder && typeof(Component).IsAssignableFrom(type) && Concrete(type) != null && !_destroyed)
                return AddComponent(Concrete(type));
            return null;
        }

        // The part a placeholder adds for a type: the type itself, or for an abstract one of the game's its first concrete subclass by name.
        static readonly Dictionary<Type, Type> _concrete = new Dictionary<Type, Type>();

        static Type Concrete(Type type)
        {
            if (!type.IsAbstract) return type;
            if (type.Assembly == typeof(GameObject).Assembly) return null;
            lock (_concrete)
            {
                if (!_concrete.TryGetValue(type, out Type found))
                {
                    Type[] types;
                    try { types = type.Assembly.GetTypes(); }
                    catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                        if (t != null && !t.IsAbstract && !t.ContainsGenericParameters && type.IsAssignableFrom(t)
                            && (found == null || string.CompareOrdinal(t.FullName, found.FullName) < 0))
                            found = t;
                    _concrete[type] = found;
                }
                return found;
            }
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in _components)
                if (!c._destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T t in EngineLoop.InTree<T>(this, includeInactive)) return t;
            // As in GetComponent, a placeholder adds the asked part instead of giving null as
            // Unity does.
            if (_placeholder && typeof(Component).IsAssignableFrom(typeof(T)) && Concrete(typeof(T)) != null)
                return (T)(object)AddComponent(Concrete(typeof(T)));
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>(EngineLoop.InTree<T>(this, includeInactive));
            if (list.Count == 0 && _placeholder && typeof(Component).IsAssignableFrom(typeof(T)) && Concrete(typeof(T)) != null)
                list.Add((T)(object)AddComponent(Concrete(typeof(T))));
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (!t._gameObject.activeInHierarchy) continue;
                foreach (Component c in t._gameObject._components)
                    if (!c._destroyed && c is T found) return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineLoop.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.SceneGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                string full = go._transform.Path, path = name.TrimStart('/');
                bool match = name.IndexOf('/') < 0 ? go.name == name
                    : name.StartsWith("/") ? full == path : full == path || full.EndsWith("/" + path, StringComparison.Ordinal);
                if (match)
                    return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws for a tag missing
        /// from its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.SceneGameObjects())
                if (go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
    }
}
