// Part of the stand-in for the Unity engine (not the engine): rigidbodies moved by their velocity, box triggers, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity physics with axis-aligned boxes: each Step moves the rigidbodies by their
	/// velocity and sends trigger enter and exit messages, and Raycast finds the nearest box.
	/// </summary>
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16 }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public RigidbodyConstraints constraints;
	}

	//! a box at the object's position, scaled by its localScale
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>
		/// Unlike Unity, which gives the world-space box around the collider's real shape, this
		/// stub builds the box from the position and localScale alone, ignoring rotation and parent
		/// scale.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Abs(transform.localScale));

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.p)
					foreach (Component c in t.gameObject.components)
						if (c is Rigidbody r) return r;
				return null;
			}
		}

		internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.localScale;
				return new Bounds(transform.position + Vector3.Scale(center, scale), Abs(Vector3.Scale(size, scale)));
			}
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 extents => size * 0.5f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;

		public bool Intersects(Bounds other)
		{
			Vector3 a = min, b = max, c = other.min, d = other.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}

		public bool Contains(Vector3 point)
		{
			Vector3 a = min, b = max;
			return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z;
		}

		// slab test: the distance along the ray to where it enters the box
		internal bool IntersectRay(Ray ray, out float distance)
		{
			float near = 0f, far = float.PositiveInfinity;
			Vector3 lo = min, hi = max;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < lo[i] || o > hi[i]) { distance = 0f; return false; }
					continue;
				}
				float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;

		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		// overlapping trigger pairs, keyed by the two colliders' ids
		internal static Dictionary<long, (Collider a, Collider b)> pairs = new Dictionary<long, (Collider, Collider)>();

		static List<Collider> ActiveColliders(List<Rigidbody> bodies)
		{
			var colliders = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
					{
						if (c is Collider k && k.enabled) colliders.Add(k);
						else if (c is Rigidbody r) bodies?.Add(r);
					}
			return colliders;
		}

		//! the nearest enabled collider the ray enters within maxDistance (a box holding the origin is not hit)
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			bool hit = false;
			foreach (Collider c in ActiveColliders(null))
			{
				Bounds b = c.bounds;
				if (!b.Contains(ray.origin) && b.IntersectRay(ray, out float d) && d <= maxDistance && (!hit || d < hitInfo.distance))
				{
					hit = true;
					hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
				}
			}
			return hit;
		}

		//! moves the rigidbodies, then sends OnTriggerEnter / OnTriggerExit for pairs that start or stop overlapping
		internal static void Step()
		{
			var bodies = new List<Rigidbody>();
			List<Collider> cols = ActiveColliders(bodies);
			// Only velocity moves a body here: unlike Unity, there is no gravity and no collision
			// response, and angularVelocity and constraints are ignored.
			foreach (Rigidbody r in bodies) r.transform.position += r.velocity * Time.deltaTime;
			int n = cols.Count;
			var boxes = new Bounds[n];
			var owners = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				boxes[i] = cols[i].bounds;
				owners[i] = cols[i].attachedRigidbody;
			}
			var now = new Dictionary<long, (Collider, Collider)>();
			for (int i = 0; i < n; i++)
			{
				if (owners[i] == null) continue;
				for (int j = 0; j < n; j++)
				{
					if (j == i || (owners[j] != null && j < i) || owners[i] == owners[j]) continue;
					if (!(cols[i].isTrigger || cols[j].isTrigger) || !boxes[i].Intersects(boxes[j])) continue;
					Collider a = cols[i].id < cols[j].id ? cols[i] : cols[j], b = (object)a == cols[i] ? cols[j] : cols[i];
					now[((long)a.id << 32) | (uint)b.id] = (a, b);
				}
			}
			Dictionary<long, (Collider a, Collider b)> old = pairs;
			pairs = now;
			// Only enter and exit messages are sent; unlike Unity, there is no OnTriggerStay and
			// no OnCollision message.
			foreach (KeyValuePair<long, (Collider a, Collider b)> p in now)
				if (!old.ContainsKey(p.Key)) Notify("OnTriggerEnter", p.Value.a, p.Value.b);
			foreach (KeyValuePair<long, (Collider a, Collider b)> p in old)
				if (!now.ContainsKey(p.Key) && Alive(p.Value.a) && Alive(p.Value.b)) Notify("OnTriggerExit", p.Value.a, p.Value.b);
		}

		static bool Alive(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

		static void Notify(string message, Collider a, Collider b)
		{
			Tell(message, a, b);
			Tell(message, b, a);
		}

		// to the collider's object and, when elsewhere, to its rigidbody's object
		static void Tell(string message, Collider to, Collider other)
		{
			Engine.SendTo(to.gameObject, message, other, false);
			Rigidbody r = to.attachedRigidbody;
			if (r != null && r.gameObject != to.gameObject) Engine.SendTo(r.gameObject, message, other, false);
		}
	}
}
