// Stands in for the Unity engine: the engine's inside, which the host drives through Host.RunFrame.
// It keeps the objects, calls the scripts' messages by name as the engine does (private ones too),
// runs coroutines and Invoke, destroys at the end of the frame, copies trees for Instantiate and
// loads scenes through the builders the host registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Invocation> _invokes = new List<Invocation>();
        static readonly List<Object> _destroys = new List<Object>();
        static readonly List<SceneLoad> _loads = new List<SceneLoad>();
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static bool QuitRequested;
        static bool _loading;
        internal static bool Quitted;

        class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
        }

        class SceneLoad
        {
            public string Name;
            public bool Additive;
            public AsyncOperation Operation;
        }

        internal static void Register(GameObject go) { _objects.Add(go); }

        internal static IEnumerable<GameObject> SceneGameObjects()
        {
            foreach (GameObject go in _objects.ToArray())
                if (!go._destroyed && !go.IsAsset) yield return go;
        }

        internal static IEnumerable<Object> SceneObjects(Type type, bool activeOnly)
        {
            foreach (GameObject go in SceneGameObjects())
            {
                if (activeOnly && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go._components.ToArray())
                    if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static IEnumerable<T> InTree<T>(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.IsAsset) yield break;
            foreach (Component c in go._components.ToArray())
                if (!c._destroyed && c is T t) yield return t;
            foreach (Transform child in go.transform._children.ToArray())
                foreach (T t in InTree<T>(child._gameObject, includeInactive))
                    yield return t;
        }

        // ---- messages ----

        static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            MethodInfo m;
            if (_methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= args && !mi.ContainsGenericParameters
                        && (m == null || mi.GetParameters().Length > m.GetParameters().Length))
                        m = mi;
            _methods[key] = m;
            return m;
        }

        // Calls a script's method by name; a method that returns IEnumerator is started as a coroutine.
        internal static void Call(MonoBehaviour b, string name, object[] args)
        {
            MethodInfo m = Find(b.GetType(), name, args.Length);
            if (m == null) return;
            object[] pass = new object[m.GetParameters().Length];
            Array.Copy(args, pass, pass.Length);
            object r;
            try
            {
                r = m.Invoke(b, pass);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return;
            }
            if (r is IEnumerator routine) StartCoroutine(b, routine);
        }

        static void Call(MonoBehaviour b, string name) { Call(b, name, new object[0]); }

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            bool found = false;
            foreach (Component c in go._components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null || Find(b.GetType(), name, 1) == null) continue;
                found = true;
                Call(b, name, new[] { value });
            }
            return found;
        }

        // ---- life ----

        internal static void Refresh(GameObject go)
        {
            if (go == null) return;
            foreach (Component c in go._components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform._children.ToArray()) Refresh(child._gameObject);
        }

        internal static void Refresh(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || b._destroyed || _loading) return;
            bool active = b._gameObject.activeInHierarchy;
            if (active && !b._awoken)
            {
                b._awoken = true;
                _behaviours.Add(b);
                Call(b, "Awake");
                if (b._destroyed) return;
                active = b._gameObject.activeInHierarchy;
            }
            bool enable = active && b.enabled;
            if (enable && !b._onEnabled)
            {
                b._onEnabled = true;
                Call(b, "OnEnable");
            }
            else if (!enable && b._onEnabled)
            {
                b._onEnabled = false;
                Call(b, "OnDisable");
            }
            if (!active) StopCoroutines(b, co => true);
        }

        internal static void ScheduleDestroy(Object obj) { _destroys.Add(obj); }

        // A script destroyed earlier in this frame, or on an object being destroyed, gets no more updates in it.
        static bool DestroyPending(MonoBehaviour b)
        {
            if (_destroys.Count == 0) return false;
            if (_destroys.Contains(b)) return true;
            for (Transform t = b._gameObject.transform; t != null; t = t._parent)
                if (_destroys.Contains(t._gameObject)) return true;
            return false;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child._gameObject);
                foreach (Component c in go._components.ToArray())
                    if (!(c is Transform)) DestroyNow(c);
                go._destroyed = true;
                go.transform._destroyed = true;
                go.transform._parent?._children.Remove(go.transform);
                return;
            }
            if (obj is Transform) return;
            var b = obj as MonoBehaviour;
            if (b != null)
            {
                if (b._onEnabled)
                {
                    b._onEnabled = false;
                    Call(b, "OnDisable");
                }
                if (b._awoken) Call(b, "OnDestroy");
                StopCoroutines(b, co => true);
                CancelInvokes(b);
            }
            obj._destroyed = true;
            (obj as Component)?._gameObject?._components.Remove((Component)obj);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyNode(source, map);
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            root._asset = false;
            Refresh(root);
            return map[original];
        }

        static GameObject CopyNode(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true)
            {
                tag = source.tag,
                layer = source.layer,
                _activeSelf = source._activeSelf,
                _placeholder = source._placeholder
            };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                if (c is Behaviour cb) ((Behaviour)copy).SetEnabledQuietly(cb.enabled);
                go._components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform._children)
            {
                if (child._destroyed) continue;
                GameObject cg = CopyNode(child._gameObject, map);
                cg.transform._parent = go.transform;
                go.transform._children.Add(cg.transform);
                cg._asset = false;
            }
            return go;
        }

        // Copies each field of a script (and of the engine's own parts), as the engine copies what it
        // saves: references into the copied tree point at the copies; lists, arrays and the scripts' own
        // helper classes ([Serializable] or nested in a script) are copied too; a delegate, or a system
        // collection that isn't a list, keeps what the new part's constructor made.
        static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            // Every instance field is copied, private and unmarked ones included, whereas Unity's
            // Instantiate carries only serialized fields, so in Unity a private unserialized field
            // of the copy starts at its default.
            for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value;
                    if (CopyValue(f.GetValue(source), map, copies, 0, out value)) f.SetValue(target, value);
                }
        }

        static bool CopyValue(object value, Dictionary<Object, Object> map, Dictionary<object, object> copies, int depth, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Delegate) return false;
            var o = value as Object;
            if (o != null)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped)) result = mapped;
                return true;
            }
            object done;
            if (copies.TryGetValue(value, out done))
            {
                result = done;
                return true;
            }
            Type vt = value.GetType();
            bool list = vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>);
            bool own = vt.Assembly != typeof(object).Assembly
                && (vt.IsDefined(typeof(SerializableAttribute), false) || (vt.DeclaringType != null && typeof(Object).IsAssignableFrom(vt.DeclaringType)));
            if (!(value is Array) && !list && !own) return vt.Assembly != typeof(object).Assembly || !(value is IEnumerable);
            if (depth > 8) return true;
            object item;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), array.Length);
                copies[value] = copy;
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map, copies, depth + 1, out item) ? item : array.GetValue(i), i);
                result = copy;
                return true;
            }
            if (list)
            {
                var copy = (IList)Activator.CreateInstance(vt);
                copies[value] = copy;
                foreach (object x in (IList)value) copy.Add(CopyValue(x, map, copies, depth + 1, out item) ? item : x);
                result = copy;
                return true;
            }
            object target = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
            copies[value] = target;
            for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(target, CopyValue(f.GetValue(value), map, copies, depth + 1, out item) ? item : null);
            result = target;
            return true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner._destroyed || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = owner, _root = routine };
            c._stack.Push(routine);
            _coroutines.Add(c);
            Step(c, false);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c._owner == (object)owner && which(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c._done = true;
            c._stack.Clear();
            _coroutines.Remove(c);
        }

        static void Step(Coroutine c, bool atEnd)
        {
            while (!c._done)
            {
                if (c._stack.Count == 0)
                {
                    Finish(c);
                    // As the engine does, a coroutine waiting on this one goes on at once, in the same frame.
                    foreach (Coroutine waiting in _coroutines.ToArray())
                        if (waiting._wait == (object)c && !waiting._done && !waiting._owner._destroyed) Step(waiting, atEnd);
                    return;
                }
                IEnumerator e = c._stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Finish(c);
                    return;
                }
                if (c._done) return;
                if (!moved)
                {
                    c._stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested)
                {
                    c._stack.Push(nested);
                    continue;
                }
                c._wait = y;
                c._yieldFrame = Time.frameCount;
                c._yieldAtEnd = atEnd;
                if (y is WaitForSeconds w) c._resumeAt = Time.time + w._seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, bool atEnd)
        {
            object w = c._wait;
            if (w is WaitForEndOfFrame)
                return atEnd && (c._yieldFrame < Time.frameCount || !c._yieldAtEnd);
            if (atEnd || c._yieldFrame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= c._resumeAt;
            if (w is Coroutine other) return other._done;
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        static void RunCoroutines(bool atEnd)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c._done) continue;
                if (c._owner._destroyed || !c._owner._gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                if (Ready(c, atEnd)) Step(c, atEnd);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            _invokes.Add(new Invocation { Owner = owner, Method = method, At = Time.time + time });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            _invokes.RemoveAll(i => i.Owner == (object)owner);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in _invokes.ToArray())
            {
                if (!_invokes.Contains(i) || Time.time < i.At) continue;
                _invokes.Remove(i);
                // A method name with no match does nothing here, because Find returns null and
                // Call returns, whereas Unity logs an error that the method couldn't be called.
                if (!i.Owner._destroyed) Call(i.Owner, i.Method, new object[0]);
            }
        }

        // ---- scenes ----

        internal static AsyncOperation LoadScene(string name, bool additive)
        {
            var op = new AsyncOperation();
            _loads.Add(new SceneLoad { Name = name, Additive = additive, Operation = op });
            return op;
        }

        static void RunLoads()
        {
            while (_loads.Count > 0)
            {
                SceneLoad load = _loads[0];
                _loads.RemoveAt(0);
                Action build;
                if (!Scenes.TryGetValue(load.Name, out build))
                {
                    Debug.LogError("Scene '" + load.Name + "' couldn't be loaded: the host registered no builder for it.");
                    continue;
                }
                if (!load.Additive)
                    foreach (GameObject go in SceneGameObjects())
                        if (go.transform._parent == null && !go._keepOnLoad) DestroyNow(go);
                // As a scene loads: the objects are all made, then they wake.
                _loading = true;
                try
                {
                    build();
                }
                finally
                {
                    _loading = false;
                }
                foreach (GameObject go in SceneGameObjects())
                    if (go.transform._parent == null) Refresh(go);
                load.Operation._isDone = true;
            }
        }

        // ---- the frame ----

        internal static void Frame(float deltaTime)
        {
            // A frame here runs Start, Update, Invoke, coroutines, LateUpdate, end-of-frame
            // coroutines and destruction, without the FixedUpdate, physics and rendering steps of
            // Unity's frame.
            Time.Advance(deltaTime);
            FlushDestroys(); // asked between frames (a script destroyed in its Awake gets no Start or Update)
            RunLoads();
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in _behaviours.ToArray())
                {
                    if (b._destroyed || !b._onEnabled || b._started) continue;
                    b._started = true;
                    any = true;
                    Call(b, "Start");
                }
                if (!any) break;
            }
            foreach (MonoBehaviour b in _behaviours.ToArray())
                if (!b._destroyed && b._onEnabled && b._started && !DestroyPending(b)) Call(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour b in _behaviours.ToArray())
                if (!b._destroyed && b._onEnabled && b._started && !DestroyPending(b)) Call(b, "LateUpdate");
            RunCoroutines(true);
            FlushDestroys();
            if (QuitRequested && !Quitted) Quit();
        }

        static void FlushDestroys()
        {
            while (_destroys.Count > 0)
            {
                Object d = _destroys[0];
                _destroys.RemoveAt(0);
                DestroyNow(d);
            }
            // The destroyed leave the lists here, all at once: one by one (a scan of the lists each), the world map's
            // blocks with their hundred thousand parts held the frame up to a minute.
            _objects.RemoveAll(go => go._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
        }

        internal static void Broadcast(string message, object[] args)
        {
            foreach (MonoBehaviour b in _behaviours.ToArray())
                if (!b._destroyed && b._onEnabled) Call(b, message, args);
        }

        internal static void Quit()
        {
            Quitted = true;
            Broadcast("OnApplicationQuit", new object[0]);
            PlayerPrefs.Save();
        }
    }
}
