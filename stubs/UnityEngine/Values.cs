// Stand-in for the Unity engine (UnityEngine): value types, Mathf, Random and Debug.
// Quaternions keep Euler angles: the game turns things about one axis at a time.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Value types, math, random numbers and logging for the game's code, with Quaternion reduced
    /// to summed Euler angles and Debug output sent to Engine.Log.
    /// </summary>
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Vector4 Lerp(Vector4 a, Vector4 b, float t)
        {
            // A t below 0 extrapolates here, unlike Unity, which clamps t to the range 0 to 1.
            return t >= 1f ? b : new Vector4(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
        }
    }

    public struct Quaternion
    {
        readonly Vector3 mEuler;
        Quaternion(Vector3 euler) { mEuler = euler; }
        public static Quaternion identity { get { return new Quaternion(Vector3.zero); } }
        public static Quaternion Euler(Vector3 euler) { return new Quaternion(euler); }
        public static Quaternion Inverse(Quaternion q) { return new Quaternion(Vector3.zero - q.mEuler); }
        public Vector3 eulerAngles { get { return new Vector3(Normalize(mEuler.x), Normalize(mEuler.y), Normalize(mEuler.z)); } }
        /// <summary>
        /// Adding Euler angles matches Unity's composition of rotations only for turns about one
        /// shared axis.
        /// </summary>
        public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.mEuler + b.mEuler); }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // Only the z angle is applied, so x and y rotations leave vectors unchanged here,
            // unlike Unity.
            var r = q.mEuler.z * Math.PI / 180;
            return new Vector3((float)(v.x * Math.Cos(r) - v.y * Math.Sin(r)), (float)(v.x * Math.Sin(r) + v.y * Math.Cos(r)), v.z);
        }

        static float Normalize(float angle)
        {
            var a = angle % 360f;
            if (a < 0) a += 360f;
            return Math.Abs(a - 360f) < 1e-3f ? 0f : a;
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
        public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        // The shortest turn from one angle to another, in (-180, 180].
        public static float DeltaAngle(float current, float target) { var delta = ((target - current) % 360f + 360f) % 360f; return delta > 180f ? delta - 360f : delta; }
    }

    public static class Random
    {
        static readonly System.Random sRandom = new System.Random();
        // The upper bound is exclusive for integers, inclusive for floats.
        public static int Range(int minInclusive, int maxExclusive) { return maxExclusive <= minInclusive ? minInclusive : sRandom.Next(minInclusive, maxExclusive); }
        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (float)sRandom.NextDouble() * (maxInclusive - minInclusive); }
    }

    public static class Debug
    {
        // As on a release build.
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Engine.Log("[log] " + message); }
        public static void LogWarning(object message) { Engine.Log("[warning] " + message); }
        public static void LogError(object message) { Engine.Log("[error] " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
    }
}
