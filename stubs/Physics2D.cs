// Stand-in for Unity's 2D physics (namespace UnityEngine): box colliders without rotation or scale,
// Rigidbody2D moved by its velocity at each fixed step (no gravity of its own), OnTriggerEnter2D sent to
// both objects when an enabled collider first overlaps another, and the queries the scripts make.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public Vector2 position => transform.position;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        // Distance from the point to the box, 0 inside it.
        internal float Distance(Vector2 p)
        {
            Vector2 c = transform.position;
            float dx = Math.Max(Math.Abs(p.x - c.x) - size.x / 2, 0), dy = Math.Max(Math.Abs(p.y - c.y) - size.y / 2, 0);
            return Mathf.Sqrt(dx * dx + dy * dy);
        }
        internal bool Overlaps(BoxCollider2D o)
        {
            Vector2 a = transform.position, b = o.transform.position;
            return Math.Abs(a.x - b.x) <= (size.x + o.size.x) / 2 && Math.Abs(a.y - b.y) <= (size.y + o.size.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        static List<BoxCollider2D> Colliders(int layerMask) => EngineLoop.objects
            .Where(g => (layerMask & 1 << g.layer) != 0).SelectMany(g => g.GetComponents<BoxCollider2D>()).Where(Live).ToList();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
            => Colliders(-1).Where(c => c.Distance(point) <= radius).ToArray();

        // Only casts along a zero direction are made by the scripts: they return what lies under the circle.
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            if (direction.x != 0 || direction.y != 0) throw new NotSupportedException("a cast along a direction");
            return Colliders(layerMask).Where(c => c.Distance(origin) <= radius).Select(c => new RaycastHit2D { collider = c }).ToArray();
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
            => CircleCastAll(origin, 0, direction, distance, layerMask);

        internal static void Simulate(float step)
        {
            foreach (Rigidbody2D body in EngineLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
                body.transform.position = body.transform.position + (Vector3)body.velocity * step;
            List<BoxCollider2D> all = Colliders(-1);
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            foreach (BoxCollider2D a in all.Where(c => c.GetComponent<Rigidbody2D>() != null))
                foreach (BoxCollider2D b in all)
                    if (a.gameObject != b.gameObject && !now.Contains((b, a)) && a.Overlaps(b)) now.Add((a, b));
            // A collider disabled or deactivated by an earlier call of this step gets no more calls.
            foreach (var (a, b) in now.ToList())
                if (!touching.Contains((a, b)) && !touching.Contains((b, a)) && Live(a) && Live(b))
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
            touching = now;
        }
        static bool Live(BoxCollider2D c) => c.enabled && c.gameObject.activeInHierarchy;
    }
}
