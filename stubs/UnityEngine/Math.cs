// Stand-in for Unity's engine: the math types that the scripts use, written from their calls.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public static Vector2 Reflect(Vector2 direction, Vector2 normal) => direction - normal * (2 * Dot(direction, normal));
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    /// <summary>A turn about the z axis alone: the stand-in's world is flat, so Euler keeps only z.</summary>
    public struct Quaternion
    {
        float z, w;
        public static Quaternion Euler(float x, float y, float z)
        {
            float half = z * Mathf.Deg2Rad / 2;
            return new Quaternion { z = MathF.Sin(half), w = MathF.Cos(half) };
        }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            float sign = a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            float z = a.z + (sign * b.z - a.z) * t, w = a.w + (sign * b.w - a.w) * t, n = MathF.Sqrt(z * z + w * w);
            return new Quaternion { z = z / n, w = w / n };
        }
        internal float angle => 2 * MathF.Atan2(z, w) * Mathf.Rad2Deg;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color operator *(Color c, float f) => new Color(c.r * f, c.g * f, c.b * f, c.a * f);
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
        /// <summary>Lerp that takes the shorter way round the circle.</summary>
        public static float LerpAngle(float a, float b, float t)
        {
            float d = (b - a) % 360;
            d = d > 180 ? d - 360 : d < -180 ? d + 360 : d;
            return a + d * Clamp(t, 0, 1);
        }
        public static float InverseLerp(float a, float b, float value) => a == b ? 0 : Clamp((value - a) / (b - a), 0, 1);
        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp(t, 0, 1);
            return Lerp(from, to, t * t * (3 - 2 * t));
        }
        public static int RoundToInt(float f) => (int)MathF.Round(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static bool Approximately(float a, float b) => Abs(a - b) < 1e-5f;
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();
        /// <summary>An int from min up to, but not including, max.</summary>
        public static int Range(int min, int max) => source.Next(min, max);
    }
}
