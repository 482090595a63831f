// Stand-in for Unity's 2D colliders (Collider2D, CircleCollider2D, BoxCollider2D): shapes placed by their transform
// (position and scale; a box ignores rotation), for the overlap and raycast queries of Physics2D.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        static Collider2D() { Engine.PhysicsUpdate += Physics2D.Step; }

        internal Vector2 center => transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));

        internal Vector2 scale
        {
            get
            {
                var s = transform.lossyScale;
                return new Vector2(MathF.Abs(s.x), MathF.Abs(s.y));
            }
        }

        // The point of this shape nearest to p (p itself when inside).
        internal abstract Vector2 ClosestPoint(Vector2 p);

        internal bool OverlapCircle(Vector2 c, float r) => Vector2.Distance(ClosestPoint(c), c) <= r;

        // The box given by its centre and half size, axis aligned.
        internal abstract bool OverlapBox(Vector2 c, Vector2 half);

        // Distance along the ray from origin (dir of length 1) to where it enters this shape, or -1.
        internal abstract float Raycast(Vector2 origin, Vector2 dir, float distance);

        public bool OverlapPoint(Vector2 point) => ClosestPoint(point) == point;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float worldRadius => radius * MathF.Max(scale.x, scale.y);

        internal override Vector2 ClosestPoint(Vector2 p)
        {
            Vector2 d = p - center;
            float m = d.magnitude;
            return m <= worldRadius ? p : center + d * (worldRadius / m);
        }

        internal override bool OverlapBox(Vector2 c, Vector2 half)
        {
            Vector2 cc = center;
            var nearest = new Vector2(Math.Clamp(cc.x, c.x - half.x, c.x + half.x), Math.Clamp(cc.y, c.y - half.y, c.y + half.y));
            return Vector2.Distance(nearest, cc) <= worldRadius;
        }

        internal override float Raycast(Vector2 origin, Vector2 dir, float distance)
        {
            Vector2 oc = origin - center;
            float r = worldRadius;
            float c = oc.x * oc.x + oc.y * oc.y - r * r;
            if (c <= 0f) return 0f;
            float b = oc.x * dir.x + oc.y * dir.y;
            float disc = b * b - c;
            if (disc < 0f) return -1f;
            float t = -b - MathF.Sqrt(disc);
            return t >= 0f && t <= distance ? t : -1f;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// Stays axis aligned whatever the rotation; Unity's box turns with its transform.
        /// </summary>
        internal Vector2 half => new Vector2(size.x * scale.x / 2f, size.y * scale.y / 2f);

        internal override Vector2 ClosestPoint(Vector2 p)
        {
            Vector2 c = center, h = half;
            return new Vector2(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y));
        }

        internal override bool OverlapBox(Vector2 c, Vector2 h2)
        {
            Vector2 c1 = center, h1 = half;
            return MathF.Abs(c1.x - c.x) <= h1.x + h2.x && MathF.Abs(c1.y - c.y) <= h1.y + h2.y;
        }

        // Slab test against the box.
        internal override float Raycast(Vector2 origin, Vector2 dir, float distance)
        {
            Vector2 c = center, h = half;
            float tMin = 0f, tMax = distance;
            if (!Slab(origin.x, dir.x, c.x - h.x, c.x + h.x, ref tMin, ref tMax)) return -1f;
            if (!Slab(origin.y, dir.y, c.y - h.y, c.y + h.y, ref tMin, ref tMax)) return -1f;
            return tMin;
        }

        private static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (MathF.Abs(d) < 1e-6f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            tMin = MathF.Max(tMin, t1);
            tMax = MathF.Min(tMax, t2);
            return tMin <= tMax;
        }
    }
}
