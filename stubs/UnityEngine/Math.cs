// Stand-in for the Unity engine: vectors, rotations, bounds and colours, with only the members
// that the scripts and the rest of the stand-in use.
namespace UnityEngine
{
    using System;

    /// <summary>
    /// Vector, rotation, bounds and colour types in the manner of Unity's, with only the members
    /// the scripts use. A quaternion turns a vector through the product q · v · inverse(q). Euler
    /// composes one quaternion per axis. eulerAngles reads pitch, yaw and roll back from the
    /// rotated forward, right and up axes.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude
        {
            get { return MathF.Sqrt((this.x * this.x) + (this.y * this.y)); }
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude
        {
            get { return MathF.Sqrt((this.x * this.x) + (this.y * this.y) + (this.z * this.z)); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        /// <summary>
        /// Linear interpolation with t clamped to 0..1.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + ((b - a) * Mathf.Clamp(t, 0f, 1f));
        }
    }

    /// <summary>
    /// A unit quaternion. Euler(x, y, z) turns z degrees about Z, then x about X, then y about Y.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        /// <summary>
        /// The Euler angles, each in 0..360; x is the pitch within -90..90. Where the pitch is
        /// near vertical, z is taken as 0.
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                var forward = this * new Vector3(0f, 0f, 1f);
                var right = this * new Vector3(1f, 0f, 0f);
                var up = this * new Vector3(0f, 1f, 0f);
                var pitch = MathF.Atan2(-forward.y, MathF.Sqrt((forward.x * forward.x) + (forward.z * forward.z)));
                var vertical = MathF.Abs(forward.y) > 0.9999f;
                var yaw = vertical ? MathF.Atan2(-right.z, right.x) : MathF.Atan2(forward.x, forward.z);
                var roll = vertical ? 0f : MathF.Atan2(right.y, up.y);
                return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
            }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return Axis(y, 0f, 1f, 0f) * Axis(x, 1f, 0f, 0f) * Axis(z, 0f, 0f, 1f);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        /// <summary>
        /// Interpolates along the shorter way with t clamped to 0..1, then normalizes; a result
        /// of zero length, as from two default quaternions, is the identity.
        /// </summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            var sign = ((a.x * b.x) + (a.y * b.y) + (a.z * b.z) + (a.w * b.w)) < 0f ? -1f : 1f;
            var q = new Quaternion(a.x + (((sign * b.x) - a.x) * t), a.y + (((sign * b.y) - a.y) * t), a.z + (((sign * b.z) - a.z) * t), a.w + (((sign * b.w) - a.w) * t));
            var length = MathF.Sqrt((q.x * q.x) + (q.y * q.y) + (q.z * q.z) + (q.w * q.w));
            return length < 1e-6f ? identity : new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                (a.w * b.x) + (a.x * b.w) + (a.y * b.z) - (a.z * b.y),
                (a.w * b.y) - (a.x * b.z) + (a.y * b.w) + (a.z * b.x),
                (a.w * b.z) + (a.x * b.y) - (a.y * b.x) + (a.z * b.w),
                (a.w * b.w) - (a.x * b.x) - (a.y * b.y) - (a.z * b.z));
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var rotated = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
            return new Vector3(rotated.x, rotated.y, rotated.z);
        }

        private static Quaternion Axis(float degrees, float x, float y, float z)
        {
            var half = degrees * Mathf.Deg2Rad * 0.5f;
            var sin = MathF.Sin(half);
            return new Quaternion(x * sin, y * sin, z * sin, MathF.Cos(half));
        }

        private static float Degrees(float radians)
        {
            var degrees = (radians / Mathf.Deg2Rad) % 360f;
            degrees = degrees <= 0f ? degrees + 360f : degrees;
            return degrees >= 360f ? 0f : degrees;
        }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Sin(float f)
        {
            return MathF.Sin(f);
        }

        public static float Max(float a, float b)
        {
            return Math.Max(a, b);
        }

        /// <summary>
        /// Clamps to min..max; a NaN value stays NaN.
        /// </summary>
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + ((b - a) * Clamp(t, 0f, 1f));
        }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }

        public Vector3 size { get; set; }

        public Vector3 min
        {
            get { return this.center - (this.size * 0.5f); }
        }

        public Vector3 max
        {
            get { return this.center + (this.size * 0.5f); }
        }
    }

    /// <summary>
    /// Unlike Unity's Rect, which also has a position, x, y, min and max, this stub keeps only
    /// width and height.
    /// </summary>
    public struct Rect
    {
        public float width { get; set; }

        public float height { get; set; }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f, 1f); }
        }

        public static Color yellow
        {
            get { return new Color(1f, 1f, 0f, 1f); }
        }

        public static Color green
        {
            get { return new Color(0f, 1f, 0f, 1f); }
        }
    }
}
