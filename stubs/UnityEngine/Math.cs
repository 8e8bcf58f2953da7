// Stand-in for the Unity engine (the host, which can't be had here): its math types, written from
// what the game's scripts call. Angles are in degrees, and Euler angles turn about Z, then X, then Y.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 forward => new Vector3(0, 0, 1);
	public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
	/// <summary>
	/// Any index other than 0 or 1 gives z here, while Unity throws for an index outside 0 to 2.
	/// </summary>
	public float this[int i] => i == 0 ? x : i == 1 ? y : z;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
	public static Vector3 operator *(float f, Vector3 a) => a * f;
	public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public struct Vector2 {
	public float x, y;
	public static implicit operator Vector2(Vector3 v) => new Vector2 { x = v.x, y = v.y };
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);

	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
		a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

	public static Vector3 operator *(Quaternion q, Vector3 v) {
		var u = new Vector3(q.x, q.y, q.z);
		var t = 2 * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}

	public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

	public static Quaternion Euler(Vector3 e) => Turn(0, 1, 0, e.y) * Turn(1, 0, 0, e.x) * Turn(0, 0, 1, e.z);

	static Quaternion Turn(float ax, float ay, float az, float degrees) {
		double half = degrees * Math.PI / 360;
		float s = (float)Math.Sin(half);
		return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
	}

	internal Quaternion normalized {
		get { float m = (float)Math.Sqrt(x * x + y * y + z * z + w * w); return new Quaternion(x / m, y / m, z / m, w / m); }
	}

	// Read back from the rotation matrix, so that Euler(q.eulerAngles) gives q again.
	public Vector3 eulerAngles {
		get {
			double m12 = 2 * (y * z - w * x), pitch = Math.Asin(Math.Clamp(-m12, -1, 1)), yaw, roll = 0;
			if (Math.Abs(m12) < 0.99999) {
				yaw = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				roll = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
			}
			else yaw = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
			return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
		}
	}

	static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);
}

public static class Mathf {
	public const float Infinity = float.PositiveInfinity;
	public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	public static float SmoothStep(float from, float to, float t) {
		t = Clamp(t, 0, 1);
		t = -2 * t * t * t + 3 * t * t;
		return to * t + from * (1 - t);
	}
}

public static class Random {
	static System.Random generator = new System.Random();
	public static int seed { set => generator = new System.Random(value); }
	public static int Range(int min, int max) => generator.Next(min, max);
	/// <summary>
	/// The maximum is never returned here, as NextDouble stays below 1, unlike Unity, whose float
	/// Range includes the maximum.
	/// </summary>
	public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
}
