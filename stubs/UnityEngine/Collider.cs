// Stand-in for UnityEngine's colliders, Physics, Rigidbody and CharacterController (shape tests only, no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// the shape in local space as a box (center, size)
		internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }

		public virtual Bounds bounds
		{
			get
			{
				Bounds lb = LocalBox;
				Vector3 c = lb.center, e = lb.extents;
				Bounds b = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}

		// hits only from outside the shape, as PhysX
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Bounds lb = LocalBox;
			float t;
			if (lb.Contains(o) || !lb.IntersectRay(new Ray(o, d), out t)) return false;
			Vector3 p = transform.TransformPoint(o + d.normalized * t);
			return Hit(ray, p, maxDistance, out hitInfo);
		}

		internal bool Hit(Ray ray, Vector3 p, float maxDistance, out RaycastHit hitInfo)
		{
			float dist = Vector3.Distance(ray.origin, p);
			// The normal is the reversed ray direction here, not the surface normal Unity reports.
			hitInfo = new RaycastHit { point = p, distance = dist, normal = -ray.direction, collider = this };
			return dist <= maxDistance;
		}

		internal static bool Overlap(Collider a, Collider b)
		{
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null) return Vector3.Distance(sa.WorldCenter, sb.WorldCenter) < sa.WorldRadius + sb.WorldRadius;
			if (sa == null && sb == null) return true;
			SphereCollider s = sa ?? sb;
			Bounds box = (sa != null ? b : a).bounds;
			Vector3 c = s.WorldCenter, q = Vector3.Max(box.min, Vector3.Min(box.max, c));
			return Vector3.Distance(q, c) < s.WorldRadius;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		public override Bounds bounds { get { float r = WorldRadius * 2f; return new Bounds(WorldCenter, new Vector3(r, r, r)); } }
		internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2f); } }

		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 c = WorldCenter, oc = ray.origin - c;
			float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - r * r);
			if (oc.sqrMagnitude <= r * r || disc < 0f) return false;
			float t = -b - Mathf.Sqrt(disc);
			return t >= 0f && Hit(ray, ray.GetPoint(t), maxDistance, out hitInfo);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds LocalBox { get { return new Bounds(center, size); } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> l = new List<Collider>();
			foreach (Object o in Engine.FindObjects(typeof(Collider), false))
			{
				Collider c = (Collider)o;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) l.Add(c);
			}
			return l;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit h;
				if (c.Raycast(ray, out h, distance)) hits.Add(h);
			}
			// Hits are sorted nearest first here; Unity returns RaycastAll hits in no set order.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			foreach (Collider c in Colliders(layerMask))
			{
				SphereCollider s = c as SphereCollider;
				// Non-sphere colliders are tested by their world axis-aligned bounds, so a rotated
				// box reaches further than in Unity.
				Vector3 p = s != null ? s.WorldCenter : Vector3.Max(c.bounds.min, Vector3.Min(c.bounds.max, position));
				if (Vector3.Distance(p, position) <= radius + (s != null ? s.WorldRadius : 0f)) return true;
			}
			return false;
		}
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		// Unity's built-in layers, then the game's own (its project settings are not part of the scripts)
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Player", "PlayerWeapon", "Enemy", "EnemyBoss", "EnemyWeapon", "EnemyWeaponShootable", "Environment", "Pickup", "SequenceObject" };
		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < s_Names.Length ? s_Names[layer] : ""; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool freezeRotation;
	}

	public class CharacterController : Collider
	{
		public CollisionFlags Move(Vector3 motion)
		{
			// This moves by the whole motion through any collider and always reports None; Unity
			// stops at colliders and sets the flags.
			transform.position += motion;
			return CollisionFlags.None;
		}
	}

	public enum CollisionFlags { None = 0, CollidedBelow = 4 }
}
