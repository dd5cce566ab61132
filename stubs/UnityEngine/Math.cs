// Stand-in for the Unity 4 engine, not the engine itself: vectors, rotations, colours, Mathf and Random.
using System;
using System.Globalization;

namespace UnityEngine {

public struct Vector3 {
	public float x, y, z;

	public Vector3 (float x, float y, float z) {
		this.x = x; this.y = y; this.z = z;
	}

	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 one { get { return new Vector3(1, 1, 1); } }
	public static Vector3 up { get { return new Vector3(0, 1, 0); } }
	public static Vector3 down { get { return new Vector3(0, -1, 0); } }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

	public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator - (Vector3 a, Vector3 b) { return a + b * -1; }
	public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator * (float d, Vector3 a) { return a * d; }
	public static Vector3 operator / (Vector3 a, float d) { return a * (1 / d); }

	public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

	public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
	public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp(t, 0, 1); }

	/// <summary>
	/// Turns current toward target by at most maxRadiansDelta, and its length by at most maxMagnitudeDelta.
	/// </summary>
	public static Vector3 RotateTowards (Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta) {
		float angle = (float)Math.Acos(Math.Clamp(Dot(current.normalized, target.normalized), -1, 1));
		Vector3 axis = Cross(current, target);
		Vector3 direction = axis.magnitude < 1e-6f ? current.normalized : Quaternion.AngleAxis(Math.Min(angle, maxRadiansDelta) * Mathf.Rad2Deg, axis) * current.normalized;
		float length = current.magnitude;
		return direction * (length + Math.Clamp(target.magnitude - length, -maxMagnitudeDelta, maxMagnitudeDelta));
	}

	public override string ToString () {
		return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}
}

public struct Quaternion {
	public float x, y, z, w;

	public Quaternion (float x, float y, float z, float w) {
		this.x = x; this.y = y; this.z = z; this.w = w;
	}

	public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

	public static Quaternion operator * (Quaternion a, Quaternion b) {
		return new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	public static Vector3 operator * (Quaternion q, Vector3 v) {
		var u = new Vector3(q.x, q.y, q.z);
		Vector3 t = Vector3.Cross(u, v) * 2;
		return v + t * q.w + Vector3.Cross(u, t);
	}

	public static Quaternion Inverse (Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

	public static Quaternion AngleAxis (float angle, Vector3 axis) {
		Vector3 n = axis.normalized * (float)Math.Sin(angle * Mathf.Deg2Rad / 2);
		return new Quaternion(n.x, n.y, n.z, (float)Math.Cos(angle * Mathf.Deg2Rad / 2));
	}

	public static Quaternion Euler (float x, float y, float z) {
		return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
	}

	public static Quaternion LookRotation (Vector3 forward) { return LookRotation(forward, Vector3.up); }

	/// <summary>
	/// The rotation whose columns are right, up and forward; an up along forward is replaced by another axis.
	/// </summary>
	public static Quaternion LookRotation (Vector3 forward, Vector3 upwards) {
		Vector3 f = forward.normalized;
		if (f.magnitude == 0) return identity;
		Vector3 r = Vector3.Cross(upwards, f);
		if (r.magnitude < 1e-5f) r = Vector3.Cross(Math.Abs(f.x) < 0.9f ? new Vector3(1, 0, 0) : Vector3.up, f);
		r = r.normalized;
		Vector3 u = Vector3.Cross(f, r);
		float s;
		if (r.x + u.y + f.z > 0) {
			s = (float)Math.Sqrt(1 + r.x + u.y + f.z) * 2;
			return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
		}
		if (r.x > u.y && r.x > f.z) {
			s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
			return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
		}
		if (u.y > f.z) {
			s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
			return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
		}
		s = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
		return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
	}

	public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
		t = Math.Clamp(t, 0, 1);
		float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		float sign = dot < 0 ? -1 : 1, wa = 1 - t, wb = t;
		dot *= sign;
		if (dot < 0.9995f) {
			double angle = Math.Acos(dot);
			wa = (float)(Math.Sin((1 - t) * angle) / Math.Sin(angle));
			wb = (float)(Math.Sin(t * angle) / Math.Sin(angle));
		}
		wb *= sign;
		var q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
	}

	public static Quaternion RotateTowards (Quaternion from, Quaternion to, float maxDegreesDelta) {
		float dot = Math.Abs(from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w);
		float angle = (float)Math.Acos(Math.Min(dot, 1)) * 2 * Mathf.Rad2Deg;
		return angle < 1e-3f ? to : Slerp(from, to, maxDegreesDelta / angle);
	}

	/// <summary>
	/// Degrees from 0 to 360, applied as z, then x, then y.
	/// </summary>
	public Vector3 eulerAngles {
		get {
			Vector3 f = this * Vector3.forward, r = this * new Vector3(1, 0, 0), u = this * Vector3.up;
			return new Vector3(Degrees(Math.Asin(Math.Clamp(-f.y, -1, 1))), Degrees(Math.Atan2(f.x, f.z)), Degrees(Math.Atan2(r.y, u.y)));
		}
		set {
			this = Euler(value.x, value.y, value.z);
		}
	}

	static float Degrees (double radians) {
		return (float)((radians * Mathf.Rad2Deg % 360 + 360) % 360);
	}
}

public struct Color {
	public float r, g, b, a;

	public Color (float r, float g, float b) {
		this.r = r; this.g = g; this.b = b; a = 1;
	}

	public static Color red { get { return new Color(1, 0, 0); } }
	public static Color green { get { return new Color(0, 1, 0); } }
	public static Color blue { get { return new Color(0, 0, 1); } }

	public override string ToString () {
		return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}
}

public static class Mathf {
	public const float PI = (float)Math.PI;
	public const float Deg2Rad = PI / 180;
	public const float Rad2Deg = 180 / PI;

	public static int CeilToInt (float f) { return (int)Math.Ceiling(f); }
}

public static class Random {
	static int seedValue;
	static System.Random generator = new System.Random(0);

	public static int seed {
		get { return seedValue; }
		set { seedValue = value; generator = new System.Random(value); }
	}

	// A double just below 1 rounds to 1 as a float, so value spans 0 to 1 inclusive, as Unity's does.
	public static float value { get { return (float)generator.NextDouble(); } }

	public static int Range (int min, int max) { return generator.Next(min, max); }
}
}
