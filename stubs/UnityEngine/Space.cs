// Stand-in for the Unity engine's maths, cameras and physics: vectors, rays, box colliders
// with Physics.RaycastAll, and orthographic or perspective cameras looking along +z.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public void Set(float x, float y) { this.x = x; this.y = y; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDelta)
		{
			Vector2 d = target - current;
			float m = d.magnitude;
			if (m <= maxDelta || m == 0f) return target;
			return current + d * (maxDelta / m);
		}
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m == 0 ? zero : this / m; } }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ", " + z.ToString("0.0") + ")"; }
	}

	public struct Quaternion
	{
		public float eulerZ;
		public static Quaternion identity { get { return new Quaternion(); } }
		/// <summary>
		/// Only the z angle is kept and x and y are dropped; Unity's Euler builds a full rotation
		/// from all three angles.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerZ = z }; }
	}

	public static class Mathf
	{
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Clamp01(float v) { return Math.Max(0f, Math.Min(1f, v)); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public const float Deg2Rad = (float)(Math.PI / 180.0);
	}

	public static class Random
	{
		/// <summary>
		/// The generator is seeded with 0 at start, so every run draws the same sequence until seed
		/// is set; Unity seeds its generator differently at each start.
		/// </summary>
		static System.Random rng = new System.Random(0);
		public static int seed { set { rng = new System.Random(value); } }
		public static float value { get { return (float)rng.NextDouble(); } }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct Plane
	{
		readonly Vector3 normal;
		readonly float distance;
		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}
		public bool Raycast(Ray ray, out float enter)
		{
			float d = Vector3.Dot(ray.direction, normal);
			if (Math.Abs(d) < 1e-6f) { enter = 0; return false; }
			enter = -(Vector3.Dot(ray.origin, normal) + distance) / d;
			return enter > 0;
		}
	}

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point;
		public Collider collider;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		/// <summary>
		/// Only BoxCollider overrides this, so a collider of any other type is never hit by
		/// RaycastAll; Unity tests each collider against its own shape.
		/// </summary>
		internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal override bool Hit(Ray ray, out float distance)
		{
			Vector3 c = transform.position + center;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - size.x / 2, c.y - size.y / 2, c.z - size.z / 2 }, hi = { c.x + size.x / 2, c.y + size.y / 2, c.z + size.z / 2 };
			// Because near starts at 0, a ray that starts inside a box hits it at distance 0;
			// Unity's raycasts do not detect a collider that contains the ray's origin.
			float near = 0, far = float.MaxValue;
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			distance = near;
			return true;
		}
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				float d;
				if (c.enabled && c.Hit(ray, out d))
					hits.Add(new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d });
			}
			return hits.ToArray();
		}
	}

	public class Camera : Behaviour
	{
		internal static IEnumerable<Camera> all { get { return Object.FindObjectsOfType<Camera>(); } }
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float depth;

		public static Camera main { get { return all.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
		public static Camera mainCamera { get { return main; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// Half the view's height at one unit in front of the camera (perspective) or in all (orthographic).
		float HalfHeight(float dist) { return orthographic ? orthographicSize : dist * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); }

		/// <summary>
		/// The camera's rotation is ignored, so every ray heads toward +z; Unity turns the ray with
		/// the camera's transform.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			float nx = (p.x / pixelWidth - 0.5f) * 2, ny = (p.y / pixelHeight - 0.5f) * 2;
			Vector3 eye = transform.position;
			if (orthographic)
				return new Ray(eye + new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0), new Vector3(0, 0, 1));
			return new Ray(eye, new Vector3(nx * HalfHeight(1) * aspect, ny * HalfHeight(1), 1));
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = HalfHeight(p.z);
			float nx = (p.x / pixelWidth - 0.5f) * 2, ny = (p.y / pixelHeight - 0.5f) * 2;
			return transform.position + new Vector3(nx * h * aspect, ny * h, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 d = w - transform.position;
			float h = HalfHeight(d.z);
			return new Vector3((d.x / (h * aspect) / 2 + 0.5f) * pixelWidth, (d.y / h / 2 + 0.5f) * pixelHeight, d.z);
		}
	}
}
