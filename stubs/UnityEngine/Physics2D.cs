// Stand-in for Unity's UnityEngine.Physics2D, LayerMask and RaycastHit2D: overlap and raycast queries over the live
// colliders by position and layer mask, and OnTriggerEnter2D when a trigger starts touching another collider.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        private static IEnumerable<Collider2D> Live(int layerMask) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);

        private static int Fill(IEnumerable<Collider2D> found, Collider2D[] results)
        {
            int n = 0;
            foreach (var c in found)
            {
                if (n >= results.Length) break;
                results[n++] = c;
            }
            return n;
        }

        // The axis-aligned half size of a box turned by angle degrees.
        private static Vector2 TurnedHalf(Vector2 size, float angle)
        {
            float a = angle * MathF.PI / 180f, cos = MathF.Abs(MathF.Cos(a)), sin = MathF.Abs(MathF.Sin(a));
            return new Vector2((size.x * cos + size.y * sin) / 2f, (size.x * sin + size.y * cos) / 2f);
        }

        /// <summary>
        /// The default mask of -1 takes every layer, whereas Unity's default leaves out the Ignore
        /// Raycast layer.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            Live(layerMask).Where(c => c.OverlapCircle(point, radius)).ToArray();

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = -1) =>
            Fill(OverlapCircleAll(point, radius, layerMask), results);

        /// <summary>
        /// Tests the turned box's axis-aligned bounding box, so a collider near a corner can count,
        /// while Unity tests the turned box itself.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = -1) =>
            Live(layerMask).Where(c => c.OverlapBox(point, TurnedHalf(size, angle))).ToArray();

        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask = -1) =>
            Fill(OverlapBoxAll(point, size, angle, layerMask), results);

        // A zero direction tests only the colliders under the origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            Vector2 dir = direction.normalized;
            foreach (var c in Live(layerMask))
            {
                float t = dir == Vector2.zero ? (c.OverlapPoint(origin) ? 0f : -1f) : c.Raycast(origin, dir, distance);
                if (t < 0f || t >= best) continue;
                best = t;
                hit = new RaycastHit2D { collider = c, point = origin + dir * t, distance = t };
            }
            return hit;
        }

        private static bool Touch(Collider2D a, Collider2D b)
        {
            switch (b)
            {
                case CircleCollider2D circle: return a.OverlapCircle(circle.center, circle.worldRadius);
                case BoxCollider2D box: return a.OverlapBox(box.center, box.half);
                default: return false;
            }
        }

        // Runs once a frame before Update.
        internal static void Step()
        {
            var all = Object.FindObjectsOfType<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger || a.transform.root == b.transform.root || !Touch(a, b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
                    // Only enter messages are sent, and neither side needs a Rigidbody2D, while
                    // Unity also sends OnTriggerStay2D and OnTriggerExit2D and needs a Rigidbody2D
                    // on one of the two.
                    Engine.SendMessage(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendMessage(b.gameObject, "OnTriggerEnter2D", a);
                }
            touching = now;
        }
    }
}
