using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds scene objects as Unity loads them and presses buttons through the pointer.
/// </summary>
internal static class TestScene
{
	/// <summary>
	/// A fresh engine with empty PlayerPrefs in a new folder and a main camera looking down +z.
	/// </summary>
	internal static string Open()
	{
		string dir = Path.Combine(Path.GetTempPath(), "menus-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", dir);
		Engine.Reset();
		MainCamera();
		return dir;
	}

	internal static void Close(string dir)
	{
		Engine.Reset();
		Directory.Delete(dir, true);
	}

	internal static void MainCamera()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>().orthographic = true;
	}

	internal static void Step(int frames = 1)
	{
		for (int i = 0; i < frames; i++)
			Engine.Step(0.02f);
	}

	internal static void Run(float seconds)
	{
		Step((int)(seconds / 0.02f) + 1);
	}

	/// <summary>
	/// A scene object whose fields (and the children they point to) are set before Awake; one
	/// saved inactive wakes when first shown.
	/// </summary>
	internal static T Build<T>(string name, Transform parent, Action<T, Transform> fields, bool active = true) where T : MonoBehaviour
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
			go.transform.parent = parent;
		T c = go.AddComponent<T>();
		fields(c, go.transform);
		go.SetActive(active);
		return c;
	}

	/// <summary>
	/// A registered prefab (out of the scene) of the given button.
	/// </summary>
	internal static Clickable3DObject Prefab(Clickable3DObject button, string path)
	{
		button.gameObject.name = path;
		Resources.Register(path, button.gameObject);
		return button;
	}

	/// <summary>
	/// The active button showing the caption, or null.
	/// </summary>
	internal static Clickable3DObject Find(string caption)
	{
		return Array.Find(UnityEngine.Object.FindObjectsOfType<Clickable3DObject>(), b => b.m_Text != null && b.m_Text.text == caption);
	}

	internal static GameObject Child(Transform parent, string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, 0f);
		return go;
	}

	internal static TextMesh Text(Transform parent, string text = "")
	{
		GameObject go = Child(parent, "Text", parent.position.x, parent.position.y);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// A button: a box collider, a renderer and its caption.
	/// </summary>
	internal static Clickable3DObject Button(Transform parent, float x, float y, string label = "")
	{
		GameObject go = Child(parent, "Button " + label, x, y);
		go.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.25f, 1f);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		Text(go.transform, label);
		return go.AddComponent<Clickable3DObject>();
	}

	/// <summary>
	/// A flat mesh of the given size, as the screens' panels and bars are.
	/// </summary>
	internal static MeshRenderer Quad(GameObject go, float w, float h)
	{
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(w, h, 0.01f)) };
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material((Shader)null);
		return r;
	}

	/// <summary>
	/// A horizontal scroll bar with its sliding button.
	/// </summary>
	internal static ScrollBar Bar(Transform parent, float x, float y, float w)
	{
		GameObject go = Child(parent, "ScrollBar", x, y);
		go.SetActive(false);
		Quad(go, w, 0.4f);
		ScrollBar bar = go.AddComponent<ScrollBar>();
		bar.m_ScrollDirection = ScrollBar.ScrollDirection.Horizontal;
		Quad(Child(go.transform, "Slider", x, y), 0.3f, 0.3f).gameObject.AddComponent<ScrollBarButton>();
		go.SetActive(true);
		return bar;
	}

	/// <summary>
	/// Presses at one point, moves to another and releases there.
	/// </summary>
	internal static void Drag(Vector3 from, Vector3 to)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(from);
		Input.SetMouseButton(0, true);
		Step();
		Input.mousePosition = Camera.main.WorldToScreenPoint(to);
		Step();
		Input.SetMouseButton(0, false);
		Step();
	}

	/// <summary>
	/// A fading panel as the prompts are: MeshFadeRecursive over its renderers.
	/// </summary>
	internal static void Fading(GameObject go)
	{
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		go.AddComponent<MeshFadeRecursive>();
	}

	/// <summary>
	/// Presses and releases the mouse over the button, one frame each.
	/// </summary>
	internal static void Click(Clickable3DObject button)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(button.transform.position);
		Input.SetMouseButton(0, true);
		Step();
		Input.SetMouseButton(0, false);
		Step();
	}
}
