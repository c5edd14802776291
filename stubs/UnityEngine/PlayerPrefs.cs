// Stand-in for UnityEngine's PlayerPrefs, kept in PlayerPrefs.xml in $UNITY_PREFS_DIR (default: the working folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Prefs;

		static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR");
				return Path.Combine(string.IsNullOrEmpty(dir) ? Directory.GetCurrentDirectory() : dir, "PlayerPrefs.xml");
			}
		}

		static Dictionary<string, object> Prefs { get { if (s_Prefs == null) Reload(); return s_Prefs; } }

		internal static void Reload()
		{
			s_Prefs = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (XElement e in XDocument.Load(FilePath).Root.Elements("pref"))
			{
				string t = (string)e.Attribute("type"), v = e.Value;
				s_Prefs[(string)e.Attribute("name")] = t == "int" ? int.Parse(v, CultureInfo.InvariantCulture)
					: t == "float" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
			}
		}

		public static void Save()
		{
			XElement root = new XElement("PlayerPrefs");
			foreach (KeyValuePair<string, object> p in Prefs)
				root.Add(new XElement("pref", new XAttribute("name", p.Key),
					new XAttribute("type", p.Value is int ? "int" : p.Value is float ? "float" : "string"),
					Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			new XDocument(root).Save(FilePath);
		}

		/// <summary>
		/// Writes the file on every set, where Unity keeps changes in memory until Save or quit.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		static T Get<T>(string key, T defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
	}
}
