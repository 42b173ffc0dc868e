// Stand-in for DOTween's value plugins: interpolation of ints, floats, vectors, colours, angles and shake/punch paths.
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Lerp
    {
        static readonly System.Random random = new System.Random();

        public static int Int(int a, int b, float t)
        {
            return (int)Math.Round(a + (b - a) * (double)t);
        }

        public static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static Func<float, float, float, float> Float(VectorOptions options)
        {
            if (!options.snapping) return Float;
            return (a, b, t) => (float)Math.Round(Float(a, b, t));
        }

        public static Vector2 Vec2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Float(a.x, b.x, t), Float(a.y, b.y, t));
        }

        public static Func<Vector2, Vector2, float, Vector2> Vec2(VectorOptions options)
        {
            if (!options.snapping) return Vec2;
            return (a, b, t) => Round(Vec2(a, b, t));
        }

        public static Vector3 Vec3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Float(a.x, b.x, t), Float(a.y, b.y, t), Float(a.z, b.z, t));
        }

        public static Color Col(Color a, Color b, float t)
        {
            return new Color(Float(a.r, b.r, t), Float(a.g, b.g, t), Float(a.b, b.b, t), Float(a.a, b.a, t));
        }

        // Euler angles: Fast turns each axis the short way, FastBeyond360 by the literal difference.
        public static Func<Vector3, Vector3, float, Vector3> Angles(RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360) return Vec3;
            return (a, b, t) => new Vector3(
                a.x + ShortDelta(a.x, b.x) * t,
                a.y + ShortDelta(a.y, b.y) * t,
                a.z + ShortDelta(a.z, b.z) * t);
        }

        static float ShortDelta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        // Offsets that swing around zero: +punch, then back by elasticity, shrinking to rest.
        public static Vector3[] PunchPath(Vector3 punch, int vibrato, float elasticity)
        {
            // The number of swings here is vibrato itself, whatever the duration. DOTween's punch
            // counts vibrato per second of duration, with a floor of two, as ShakePath below does.
            // DOTween also clamps elasticity to 0..1, which this stub does not.
            int n = Math.Max(1, vibrato);
            Vector3[] points = new Vector3[n + 2];
            points[0] = new Vector3(0f, 0f, 0f);
            for (int i = 1; i <= n; i++)
            {
                float amount = 1f - (i - 1f) / n;
                if (i % 2 == 0) amount *= -elasticity;
                points[i] = new Vector3(punch.x * amount, punch.y * amount, punch.z * amount);
            }
            points[n + 1] = new Vector3(0f, 0f, 0f);
            return points;
        }

        // Random offsets in the x/y plane that fade out; each turn differs from a half turn by up to randomness degrees.
        public static Vector3[] ShakePath(float duration, float strength, int vibrato, float randomness)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[n + 2];
            points[0] = new Vector3(0f, 0f, 0f);
            double angle = random.NextDouble() * 360.0;
            for (int i = 1; i <= n; i++)
            {
                float size = strength * (1f - (i - 1f) / n);
                angle += 180.0 + (random.NextDouble() * 2.0 - 1.0) * randomness;
                double rad = angle * Math.PI / 180.0;
                points[i] = new Vector3((float)(Math.Cos(rad) * size), (float)(Math.Sin(rad) * size), 0f);
            }
            points[n + 1] = new Vector3(0f, 0f, 0f);
            return points;
        }

        // The start value plus the path's offset at t (0..1), straight lines between points.
        public static Func<Vector3, Vector3, float, Vector3> AlongPath(Vector3[] points, VectorOptions options)
        {
            return (a, b, t) =>
            {
                float at = Math.Max(0f, Math.Min(1f, t)) * (points.Length - 1);
                int i = Math.Min((int)at, points.Length - 2);
                Vector3 offset = Vec3(points[i], points[i + 1], at - i);
                Vector3 v = new Vector3(a.x + offset.x, a.y + offset.y, a.z + offset.z);
                return options.snapping ? Round(v) : v;
            };
        }

        static Vector2 Round(Vector2 v)
        {
            return new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y));
        }

        static Vector3 Round(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }
    }
}
