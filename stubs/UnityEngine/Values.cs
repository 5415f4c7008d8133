// Stand-in for the Unity engine's value types (Vector2, Vector3, Quaternion, Color, Rect) and its
// Mathf, Random and Time classes: only the members the game code calls, written from its calls.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		/// <summary>
		/// Prints the floats at full precision, where Unity's Vector2 and Vector3 round them to a
		/// fixed number of decimals.
		/// </summary>
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
		// The fraction is clamped to 0..1, and 1 gives b exactly.
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			if (t >= 1f) return b;
			if (!(t > 0f)) t = float.IsNaN(t) ? t : 0f;
			return a + (b - a) * t;
		}
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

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
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float len = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			if (len == 0) return identity;
			double h = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(h) / len;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}

		// Unity's order: z first, then x, then y.
		public static Quaternion Euler(Vector3 e)
		{
			return AngleAxis(e.y, new Vector3(0, 1, 0)) * AngleAxis(e.x, new Vector3(1, 0, 0)) * AngleAxis(e.z, new Vector3(0, 0, 1));
		}

		public Vector3 eulerAngles
		{
			get
			{
				double sx = 2 * (w * x - y * z);
				double ex = Math.Abs(sx) >= 1 ? Math.PI / 2 * Math.Sign(sx) : Math.Asin(sx);
				double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(double r)
		{
			// Rounds each angle to four decimals before wrapping it into 0..360, where Unity's
			// eulerAngles is not rounded.
			double d = Math.Round(r * 180.0 / Math.PI, 4) % 360.0;
			return (float)(d < 0 ? d + 360.0 : d);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		/// <summary>
		/// An empty array throws IndexOutOfRangeException here, where Unity's Mathf.Max and
		/// Mathf.Min return 0.
		/// </summary>
		public static int Max(params int[] values) { int m = values[0]; foreach (int v in values) m = Math.Max(m, v); return m; }
		public static int Min(params int[] values) { int m = values[0]; foreach (int v in values) m = Math.Min(m, v); return m; }
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static void InitState(int seed) { random = new System.Random(seed); }
		// The upper bound is excluded for ints and included for floats, as in Unity.
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Time
	{
		/// <summary>
		/// Plain fields that change only when set, where Unity's time and deltaTime are read-only
		/// and advanced by the engine each frame.
		/// </summary>
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1f;
	}
}
