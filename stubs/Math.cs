// A stand-in for the Unity engine, written from what the level scripts call: vectors, rotations
// and numbers. It is not Unity.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
		/// <summary>
		/// A zero vector gives NaN parts here, being divided by its zero length; Unity's normalized
		/// gives the zero vector instead.
		/// </summary>
		public Vector3 normalized { get { return this / magnitude; } }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// The shortest turn that brings one direction onto the other.
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection) {
			var from = fromDirection.normalized;
			var to = toDirection.normalized;
			var dot = Vector3.Dot(from, to);
			if (dot < -0.999999f) {
				var axis = Vector3.Cross(from, new Vector3(1, 0, 0));
				if (axis.magnitude < 0.000001f) axis = Vector3.Cross(from, new Vector3(0, 1, 0));
				axis = axis.normalized;
				return new Quaternion(axis.x, axis.y, axis.z, 0);
			}
			var cross = Vector3.Cross(from, to);
			var turn = new Quaternion(cross.x, cross.y, cross.z, 1 + dot);
			var length = (float)Math.Sqrt(turn.x * turn.x + turn.y * turn.y + turn.z * turn.z + turn.w * turn.w);
			return new Quaternion(turn.x / length, turn.y / length, turn.z / length, turn.w / length);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point) {
			var axis = new Vector3(rotation.x, rotation.y, rotation.z);
			var twice = Vector3.Cross(axis, point) * 2;
			return point + twice * rotation.w + Vector3.Cross(axis, twice);
		}
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }
	}

	public static class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random {
		/// <summary>
		/// Never returns max here, unlike Unity's float Range, which can.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)System.Random.Shared.NextDouble() * (max - min); }
	}
}
