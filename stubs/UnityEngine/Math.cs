// Stand-in for Unity's math types (Vector2, Vector3, Quaternion, Mathf, Color, Random, Rect,
// ColorUtility): the real computation, Unity's conventions (left-handed, Euler order Z, X, Y).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector2 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            double h = angle * Mathf.Deg2Rad / 2, s = Math.Sin(h);
            return new Quaternion((float)(n.x * s), (float)(n.y * s), (float)(n.z * s), (float)Math.Cos(h));
        }
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }
        public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

        public Vector3 eulerAngles
        {
            get
            {
                double sx = Math.Max(-1, Math.Min(1, 2 * (w * x - y * z)));
                double ex = Math.Asin(sx), ey, ez;
                if (Math.Abs(sx) > 0.99999)
                {
                    ey = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
                    ez = 0;
                }
                else
                {
                    ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                    ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                }
                return new Vector3(Deg(ex), Deg(ey), Deg(ez));
            }
            set { this = Euler(value); }
        }
        static float Deg(double rad) { float d = (float)(rad * 180 / Math.PI) % 360; return d < 0 ? d + 360 : d; }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }
        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
        public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
        public override bool Equals(object o) { return o is Quaternion q && this == q; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        /// <summary>An int in [min, max): max is excluded (min when max &lt;= min).</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>A float in [min, max], both included.</summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        /// <summary>
        /// Each channel may differ by up to 1e-4 here. Unity compares colors as Vector4 and calls
        /// them equal only when the squared distance is under 1e-10. So two colors 5e-5 apart in
        /// one channel are equal here (5e-5 &lt; 1e-4) but not in Unity (2.5e-9 &gt; 1e-10).
        /// </summary>
        public static bool operator ==(Color x, Color y) { return Math.Abs(x.r - y.r) < 1e-4f && Math.Abs(x.g - y.g) < 1e-4f && Math.Abs(x.b - y.b) < 1e-4f && Math.Abs(x.a - y.a) < 1e-4f; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color c && this == c; }
        public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Color32
    {
        public byte r, g, b, a;
    }

    public static class ColorUtility
    {
        /// <summary>Parses "#RRGGBB" (opaque).</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0, 0, 0, 1);
            // Only the six-digit "#RRGGBB" form is read here. "#RGB", "#RGBA", "#RRGGBBAA" and
            // color names such as "red" all return false, while Unity parses each of them.
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') return false;
            string hex = htmlString.Substring(1);
            if (hex.Length != 6 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            color = new Color((v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f, 1f);
            return true;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }
}
