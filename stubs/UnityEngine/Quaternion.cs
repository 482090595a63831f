// Stand-in for Unity's UnityEngine.Quaternion: a rotation, with Euler angles applied Z, then X, then Y.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        static Quaternion AxisRotation(float ax, float ay, float az, float degrees)
        {
            float half = degrees * (MathF.PI / 180f) * 0.5f;
            float s = MathF.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
        }

        // Rotates about Z first, then X, then Y (all about the fixed axes): q = qY * qX * qZ.
        public static Quaternion Euler(float x, float y, float z) =>
            AxisRotation(0f, 1f, 0f, y) * AxisRotation(1f, 0f, 0f, x) * AxisRotation(0f, 0f, 1f, z);

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        // With R = Ry(b) Rx(a) Rz(c): R12 = -sin a, R02 = sin b cos a, R22 = cos b cos a,
        // R10 = cos a sin c, R11 = cos a cos c; at cos a = 0 take c = 0, then R00 = cos b, R20 = -sin b.
        public Vector3 eulerAngles
        {
            get
            {
                float n = x * x + y * y + z * z + w * w;
                float s = n > 0f ? 2f / n : 0f;
                float r12 = s * (y * z - w * x);
                float r02 = s * (x * z + w * y), r22 = 1f - s * (x * x + y * y);
                float cosA = MathF.Sqrt(r02 * r02 + r22 * r22);
                float a = MathF.Atan2(-r12, cosA), b, c;
                if (cosA > 1e-6f)
                {
                    float r10 = s * (x * y + w * z), r11 = 1f - s * (x * x + z * z);
                    b = MathF.Atan2(r02, r22);
                    c = MathF.Atan2(r10, r11);
                }
                else
                {
                    float r00 = 1f - s * (y * y + z * z), r20 = s * (x * z - w * y);
                    b = MathF.Atan2(-r20, r00);
                    c = 0f;
                }
                return new Vector3(Wrap360(a * Mathf.Rad2Deg), Wrap360(b * Mathf.Rad2Deg), Wrap360(c * Mathf.Rad2Deg));
            }
        }

        static float Wrap360(float deg)
        {
            deg %= 360f;
            if (deg < 0f) deg += 360f;
            return deg >= 360f || deg == 0f ? 0f : deg;
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n <= 0f) return identity;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        // Normalized linear blend along the shorter arc; t is clamped to 0..1.
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            float sb = dot < 0f ? -t : t, sa = 1f - t;
            Quaternion r = new Quaternion(a.x * sa + b.x * sb, a.y * sa + b.y * sb, a.z * sa + b.z * sb, a.w * sa + b.w * sb);
            float m = MathF.Sqrt(r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
            return m > 0f ? new Quaternion(r.x / m, r.y / m, r.z / m, r.w / m) : identity;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        // v' = v + 2w (u x v) + 2 u x (u x v), u = (x, y, z).
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
    }
}
