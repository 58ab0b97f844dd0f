// Stand-in for Unity's maths: vectors, rotations, rectangles and random numbers, handed on to
// System.Numerics and System.Random.
using System;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z = 0)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 down { get { return new Vector3(0, -1); } }
    /// <summary>
    /// A zero vector gives NaN components here, while Unity returns the zero vector.
    /// </summary>
    public Vector3 normalized { get { return N.Vector3.Normalize(this); } }

    /// <summary>
    /// t is not clamped here, unlike Unity's Vector3.Lerp, which keeps it between 0 and 1.
    /// </summary>
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return N.Vector3.Lerp(a, b, t);
    }

    public static Vector3 operator +(Vector3 a, Vector3 b)
    {
        return (N.Vector3)a + (N.Vector3)b;
    }

    public static Vector3 operator -(Vector3 a, Vector3 b)
    {
        return (N.Vector3)a - (N.Vector3)b;
    }

    public static Vector3 operator *(Vector3 a, float d)
    {
        return (N.Vector3)a * d;
    }

    public static implicit operator N.Vector3(Vector3 v)
    {
        return new N.Vector3(v.x, v.y, v.z);
    }

    public static implicit operator Vector3(N.Vector3 v)
    {
        return new Vector3(v.X, v.Y, v.Z);
    }
}

public struct Quaternion
{
    private N.Quaternion q;

    private Quaternion(N.Quaternion q)
    {
        this.q = q;
    }

    public static Quaternion identity { get { return new Quaternion(N.Quaternion.Identity); } }

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        return new Quaternion(N.Quaternion.Lerp(a.q, b.q, t));
    }

    /// <summary>
    /// A zero forward gives NaN here, where Unity returns the identity rotation.
    /// </summary>
    public static Quaternion LookRotation(Vector3 forward)
    {
        Vector3 f = forward.normalized;
        return new Quaternion(N.Quaternion.CreateFromYawPitchRoll((float)Math.Atan2(f.x, f.z), (float)-Math.Asin(f.y), 0));
    }

    public static Quaternion Inverse(Quaternion rotation)
    {
        return new Quaternion(N.Quaternion.Inverse(rotation.q));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b)
    {
        return new Quaternion(a.q * b.q);
    }

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
        return N.Vector3.Transform(point, rotation.q);
    }
}

public struct Rect
{
    public float x, y, width, height;

    public Rect(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    public bool Contains(Vector3 point)
    {
        return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }
}

public static class Mathf
{
    public static int Max(int a, int b)
    {
        return Math.Max(a, b);
    }

    public static int Min(int a, int b)
    {
        return Math.Min(a, b);
    }

    public static float Clamp01(float value)
    {
        return Math.Clamp(value, 0, 1);
    }

    public static float Sin(float f)
    {
        return MathF.Sin(f);
    }

    public static float Cos(float f)
    {
        return MathF.Cos(f);
    }
}

public static class Random
{
    private static System.Random random = new System.Random();

    public static int Range(int min, int max)
    {
        return random.Next(min, max);
    }

    /// <summary>
    /// The maximum is never returned here; Unity's float Range can return it.
    /// </summary>
    public static float Range(float min, float max)
    {
        return min + (float)random.NextDouble() * (max - min);
    }
}
