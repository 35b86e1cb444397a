// Stand-in for the Unity engine (UnityEngine namespace, Unity 4 API shape): vectors, rects, colours,
// rotations and the Mathf/Random helpers, with real arithmetic. Only the members the game calls are
// public; the rest (rotating a point, combining rotations) is what Transform needs inside.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }

		public void Set(float new_x, float new_y)
		{
			x = new_x;
			y = new_y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0);
		}

		public override string ToString()
		{
			return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ")";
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

		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			this.z = 0;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public void Set(float new_x, float new_y, float new_z)
		{
			x = new_x;
			y = new_y;
			z = new_z;
		}

		public static float Dot(Vector3 lhs, Vector3 rhs)
		{
			return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;
		}

		public Vector3 normalized
		{
			get {
				// A zero vector stays zero, as in Unity.
				float len = (float)Math.Sqrt(Dot(this, this));
				if (len < 1e-5f) return zero;
				return new Vector3(x / len, y / len, z / len);
			}
		}

		internal static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		internal static Vector3 Sub(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		internal static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		// Component-wise divide; a zero scale gives 0 instead of infinity (the camera is scaled to 0).
		internal static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public override string ToString()
		{
			return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ", " + z.ToString("0.##") + ")";
		}
	}

	public struct Quaternion
	{
		internal float x, y, z, w;

		internal Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		internal static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Unity turns about Z first, then X, then Y (degrees).
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Math.PI / 360, hy = y * Math.PI / 360, hz = z * Math.PI / 360;
			Quaternion qx = new Quaternion((float)Math.Sin(hx), 0, 0, (float)Math.Cos(hx));
			Quaternion qy = new Quaternion(0, (float)Math.Sin(hy), 0, (float)Math.Cos(hy));
			Quaternion qz = new Quaternion(0, 0, (float)Math.Sin(hz), (float)Math.Cos(hz));
			return Mul(Mul(qy, qx), qz);
		}

		public Vector3 eulerAngles
		{
			get {
				double sx = 2.0 * (w * x - y * z);
				if (sx > 1) sx = 1;
				if (sx < -1) sx = -1;
				double ex = Math.Asin(sx);
				double ey = Math.Atan2(2.0 * (x * z + w * y), 1 - 2.0 * (x * x + y * y));
				double ez = Math.Atan2(2.0 * (x * y + w * z), 1 - 2.0 * (x * x + z * z));
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		// 0..360 like Unity, rounded so that a stored 90 reads back as 90 and not 89.99999.
		private static float Degrees(double rad)
		{
			double deg = Math.Round(rad * 180 / Math.PI, 3);
			if (deg < 0) deg += 360;
			if (deg >= 360) deg -= 360;
			return (float)deg;
		}

		internal static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		internal static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			// v + w*t + q×t with t = 2 q×v
			float tx = 2 * (q.y * v.z - q.z * v.y);
			float ty = 2 * (q.z * v.x - q.x * v.z);
			float tz = 2 * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}
	}

	public struct Rect
	{
		private float m_x, m_y, m_width, m_height;

		public Rect(float x, float y, float width, float height)
		{
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
		}

		public float x { get { return m_x; } set { m_x = value; } }
		public float y { get { return m_y; } set { m_y = value; } }
		public float width { get { return m_width; } set { m_width = value; } }
		public float height { get { return m_height; } set { m_height = value; } }
		/// <summary>
		/// xMin and yMin are read-only in this stub; in Unity both can be set, which moves that
		/// edge and keeps the opposite edge where it was.
		/// </summary>
		public float xMin { get { return m_x; } }
		public float yMin { get { return m_y; } }

		public void Set(float x, float y, float width, float height)
		{
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
		}
	}

	public class RectOffset
	{
		/// <summary>
		/// The four values are kept but none is exposed; Unity's RectOffset has left, right, top,
		/// bottom, horizontal and vertical properties.
		/// </summary>
		private int m_left, m_right, m_top, m_bottom;

		public RectOffset(int left, int right, int top, int bottom)
		{
			m_left = left;
			m_right = right;
			m_top = top;
			m_bottom = bottom;
		}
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

		public Color(float r, float g, float b) : this(r, g, b, 1) { }

		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f, 1); } }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Pow(float f, float p)
		{
			return (float)Math.Pow(f, p);
		}

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}
	}

	public static class Random
	{
		private static System.Random m_rand = new System.Random();

		public static int seed
		{
			set { m_rand = new System.Random(value); }
		}

		// 0..1, both ends included as in Unity.
		public static float value
		{
			get { return (float)(m_rand.Next(0, 16777217) / 16777216.0); }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
