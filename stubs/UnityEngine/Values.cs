// Stand-in for the Unity engine: vectors, rotations as Euler angles, colours, maths and a seeded Random.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Value types and one seeded random source, shared by the engine's frame loop and the game for
    /// positions, rotations and colours.
    /// </summary>
    public struct Vector2
    {
        public float x, y;

        public static Vector2 zero => default;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => default;
        public static Vector3 back => new Vector3(0, 0, -1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    /// <summary>A rotation kept as its Euler angles in degrees.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => default;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color green => new Color(0, 1, 0);
        public static Color red => new Color(1, 0, 0);
    }

    public static class Mathf
    {
        public static float Sin(float f) => MathF.Sin(f);

        /// <summary>t is clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0 before any InitState, so runs repeat; Unity seeds its generator randomly
        /// at startup.
        /// </summary>
        private static System.Random _generator = new System.Random(0);

        public static void InitState(int seed)
        {
            _generator = new System.Random(seed);
        }

        /// <summary>
        /// NextDouble stays below 1, so maxInclusive itself never comes out, though Unity's float
        /// Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)_generator.NextDouble() * (maxInclusive - minInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return _generator.Next(minInclusive, maxExclusive);
        }

        /// <summary>Random hue, saturation and value, turned into red, green and blue.</summary>
        public static Color ColorHSV()
        {
            float h = Range(0f, 6f), s = Range(0f, 1f), v = Range(0f, 1f);
            float Channel(float n)
            {
                var k = (n + h) % 6;
                return v - v * s * Math.Clamp(Math.Min(k, 4 - k), 0, 1);
            }
            return new Color(Channel(5), Channel(3), Channel(1));
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (v.x * v.x + v.y * v.y + v.z * v.z > 1);
                return v;
            }
        }

        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }
}
