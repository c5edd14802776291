// Stand-in for UnityEngine's Camera (real screen/world projection; renders nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public static Camera main
		{
			get { foreach (Camera c in allCameras) if (c.tag == "MainCamera") return c; return null; }
		}

		// enabled cameras on active objects, by depth then creation order
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> l = new List<Camera>();
				foreach (Object o in Engine.FindObjects(typeof(Camera), false)) if (((Camera)o).enabled) l.Add((Camera)o);
				Camera[] a = l.ToArray();
				int[] order = new int[a.Length];
				for (int i = 0; i < a.Length; i++) order[i] = i;
				Array.Sort(order, (p, q) => a[p].depth != a[q].depth ? a[p].depth.CompareTo(a[q].depth) : p.CompareTo(q));
				return Array.ConvertAll(order, i => a[i]);
			}
		}

		// view-space extents per unit of depth (perspective) or absolute (orthographic)
		Vector2 HalfExtents()
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Rect r = pixelRect;
			return new Vector2(r.height > 0f ? h * r.width / r.height : h, h);
		}

		Vector3 ViewToWorld(float vx, float vy, float depthZ)
		{
			Vector2 e = HalfExtents();
			float sx = (vx * 2f - 1f) * e.x, sy = (vy * 2f - 1f) * e.y;
			Vector3 local = orthographic ? new Vector3(sx, sy, depthZ) : new Vector3(sx * depthZ, sy * depthZ, depthZ);
			return transform.position + transform.rotation * local;
		}

		Vector3 WorldToView(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 e = HalfExtents();
			float d = orthographic ? 1f : v.z;
			return new Vector3((v.x / (d * e.x) + 1f) * 0.5f, (v.y / (d * e.y) + 1f) * 0.5f, v.z);
		}

		Vector2 ScreenToViewport(Vector3 s) { Rect r = pixelRect; return new Vector2((s.x - r.x) / r.width, (s.y - r.y) / r.height); }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector2 v = ScreenToViewport(position);
			Vector3 near = ViewToWorld(v.x, v.y, nearClipPlane);
			return new Ray(near, orthographic ? transform.forward : near - transform.position);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToView(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 v = ScreenToViewport(position);
			return ViewToWorld(v.x, v.y, position.z);
		}
	}
}
