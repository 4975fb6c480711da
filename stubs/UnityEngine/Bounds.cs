// Stands in for the Unity engine: Bounds, an axis-aligned box with real arithmetic.
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 _center;
        Vector3 _extents;

        public Bounds(Vector3 center, Vector3 size) { _center = center; _extents = size * 0.5f; }

        public Vector3 center { get { return _center; } set { _center = value; } }
        public Vector3 size { get { return _extents * 2f; } set { _extents = value * 0.5f; } }
        public Vector3 extents { get { return _extents; } set { _extents = value; } }
        public Vector3 min { get { return _center - _extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return _center + _extents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            _extents = (max - min) * 0.5f;
            _center = min + _extents;
        }

        public void Encapsulate(Vector3 point)
        {
            Vector3 mn = min, mx = max;
            SetMinMax(new Vector3(Mathf.Min(mn.x, point.x), Mathf.Min(mn.y, point.y), Mathf.Min(mn.z, point.z)),
                      new Vector3(Mathf.Max(mx.x, point.x), Mathf.Max(mx.y, point.y), Mathf.Max(mx.z, point.z)));
        }

        public bool Contains(Vector3 p)
        {
            Vector3 mn = min, mx = max;
            return p.x >= mn.x && p.x <= mx.x && p.y >= mn.y && p.y <= mx.y && p.z >= mn.z && p.z <= mx.z;
        }

        public override string ToString() { return string.Format("Center: {0}, Extents: {1}", _center, _extents); }
    }
}
