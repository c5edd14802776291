// Stand-in for UnityEngine's Resources: assets the host registered, else blank placeholders for art and audio.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();

		// a registered GameObject becomes a prefab: out of the scene, root active so clones are active
		public static void Register(string path, Object asset)
		{
			s_Assets[path] = asset;
			if (asset is GameObject) Engine.MakeAsset((GameObject)asset);
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			Object a;
			if (s_Assets.TryGetValue(path, out a) && Object.IsAlive(a) && type.IsInstanceOfType(a)) return a;
			if (type == typeof(Texture)) type = typeof(Texture2D);
			if (type.IsAbstract || type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.Assembly != typeof(Object).Assembly) return null;
			// For a missing path Unity returns null; here a blank object named after the path's
			// last part is made.
			string key = type.Name + ":" + path;
			if (!s_Placeholders.TryGetValue(key, out a) || !Object.IsAlive(a))
			{
				a = (Object)Activator.CreateInstance(type, true);
				a.name = path.Substring(path.LastIndexOf('/') + 1);
				s_Placeholders[key] = a;
			}
			return a;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> l = Engine.FindObjects(type, true);
			foreach (Object a in s_Assets.Values)
			{
				GameObject g = a as GameObject;
				if (g == null) { if (type.IsInstanceOfType(a) && Object.IsAlive(a)) l.Add(a); continue; }
				foreach (Transform t in g.GetComponentsInChildren<Transform>(true))
				{
					if (type.IsInstanceOfType(t.gameObject)) l.Add(t.gameObject);
					foreach (Component c in t.gameObject.m_Components) if (type.IsInstanceOfType(c)) l.Add(c);
				}
			}
			foreach (Object a in s_Placeholders.Values) if (type.IsInstanceOfType(a) && Object.IsAlive(a)) l.Add(a);
			return l.ToArray();
		}

		public static void UnloadUnusedAssets() { }
		public static void UnloadAsset(Object assetToUnload) { }

		internal static void Clear() { s_Assets.Clear(); s_Placeholders.Clear(); }
	}
}
