// Stands in for the Unity engine: Object, the base of everything the engine holds.
// A destroyed object compares equal to null, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        int _id = System.Threading.Interlocked.Increment(ref _nextId);
        internal bool _destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy._id = System.Threading.Interlocked.Increment(ref _nextId);
            return copy;
        }

        internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = IsAlive(a), bAlive = IsAlive(b);
            if (!aAlive || !bAlive) return !aAlive && !bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return IsAlive(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !IsAlive(this); }
        public override int GetHashCode() { return _id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Destroys at the end of the frame: scripts get OnDisable and OnDestroy.
        public static void Destroy(Object obj)
        {
            if (IsAlive(obj)) EngineLoop.ScheduleDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsAlive(obj)) return;
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in EngineLoop.SceneObjects(typeof(T), true)) return (T)o;
            // None: the newest placeholder (a prefab that isn't there, just made, maybe not shown yet) holds the part, as its prefab would.
            GameObject newest = null;
            foreach (GameObject go in EngineLoop.SceneGameObjects()) if (go._placeholder) newest = go;
            return newest != null && typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(object)newest.GetComponent(typeof(T)) : null;
        }

        public static Object Instantiate(Object original) { return EngineLoop.Clone(original, false, default(Vector3), default(Quaternion)); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return EngineLoop.Clone(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
    }
}
