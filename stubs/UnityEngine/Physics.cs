// Stands in for the Unity engine: colliders and physics. There is no physics world: colliders hold
// their values and the queries find nothing.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Collider2D : Behaviour
    {
    }

    public sealed class PolygonCollider2D : Collider2D
    {
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public sealed class Rigidbody : Component
    {
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Always null here, as is rigidbody below, since nothing is ever hit; in Unity they give
        /// the collider and rigidbody the ray struck.
        /// </summary>
        public Collider collider { get { return null; } }
        public Rigidbody rigidbody { get { return null; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get { return null; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return new RaycastHit[0]; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return default(RaycastHit2D); }

        public static Collider2D OverlapCircle(Vector2 point, float radius) { return null; }
    }
}
