using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds scene objects as Unity loads them and presses buttons through the pointer.
/// </summary>
internal static class TestScene
{
	/// <summary>
	/// A fresh engine with empty PlayerPrefs in a new folder, the default options and a main camera looking down +z.
	/// </summary>
	internal static string Open()
	{
		string dir = Path.Combine(Path.GetTempPath(), "menus-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", dir);
		Engine.Reset();
		SharedCode.GameOptions.Load();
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
	/// A registered prefab (out of the scene) built inactive with the given fields.
	/// </summary>
	internal static T Prefab<T>(string path, Action<T, Transform> fields) where T : Component
	{
		GameObject go = new GameObject(path);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		fields(c, go.transform);
		Resources.Register(path, go);
		return c;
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

	internal static MeshRenderer Quad(Transform parent, float x, float y, float w, float h)
	{
		return Quad(Child(parent, "Quad", x, y), w, h);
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
	/// The difficulty bar with the screen fade and the confirmation prompt it asks through.
	/// </summary>
	internal static void DifficultyBar()
	{
		Build<ScreenFade>("ScreenFade", null, (f, t) => { });
		Build<ConfirmationPrompt>("ConfirmationPrompt", null, (p, t) =>
		{
			p.m_ButtonCancel = Button(t, -1f, 4.5f, "Cancel");
			p.m_ButtonYes = Button(t, 1f, 4.5f, "Yes");
			p.m_Caption = Text(t);
		});
		Build<DifficultySelectionBar>("DifficultySelectionBar", null, (b, t) =>
		{
			b.m_Button_Down = Button(t, -3f, -1f, "Down");
			b.m_Button_Up = Button(t, 3f, -1f, "Up");
			b.m_Button_Ok = Button(t, 1f, -3.5f, "Ok");
			b.m_Button_Back = Button(t, -1f, -3.5f, "Cancel Bar");
			b.m_Placeholder = Child(t, "Placeholder", 0f, -1f).AddComponent<MeshRenderer>();
			b.m_Heading = Text(t);
			b.m_SubDescription = Text(t);
			b.m_Warning = Text(t);
			GameObject block = new GameObject("Block");
			b.m_BlockPrefab = block.AddComponent<MeshRenderer>();
			Resources.Register("Block", block);
		});
	}

	internal static Clickable3DCheckbox Check(Transform parent, float x, float y, string label)
	{
		return Button(parent, x, y, label).gameObject.AddComponent<Clickable3DCheckbox>();
	}

	internal static Clickable3DCheckbox[] Pair(Clickable3DCheckbox on, Clickable3DCheckbox off)
	{
		on.m_Siblings = off.m_Siblings = new Clickable3DCheckbox[] { on, off };
		return on.m_Siblings;
	}

	internal static HoldableButton[] Holdables(Transform parent, float y, params string[] captions)
	{
		HoldableButton[] buttons = new HoldableButton[captions.Length];
		for (int i = 0; i < captions.Length; i++)
			buttons[i] = Button(parent, -6f + i, y, captions[i]).gameObject.AddComponent<HoldableButton>();
		return buttons;
	}

	/// <summary>
	/// The menu's options, controls and graphics quality panels.
	/// </summary>
	internal static void MenuPanels(Transform parent)
	{
		Build<OptionsMenu>("OptionsMenu", parent, (o, t) =>
		{
			Pair(o.m_Sound_On = Check(t, -6f, 4.5f, "Sound On"), o.m_Sound_Off = Check(t, -5f, 4.5f, "Sound Off"));
			Pair(o.m_DamageCaption_On = Check(t, -4f, 4.5f, "Captions On"), o.m_DamageCaption_Off = Check(t, -3f, 4.5f, "Captions Off"));
			Pair(o.m_ItemLayout_Vertical = Check(t, -2f, 4.5f, "Vertical"), o.m_ItemLayout_Horizontal = Check(t, -1f, 4.5f, "Horizontal"));
			o.m_MusicVolume = Bar(t, 3f, 4.5f, 3f);
			o.m_MusicVolumeValue = Text(t);
			o.m_SoundVolume = Bar(t, 3f, 3.5f, 3f);
			o.m_SoundVolumeValue = Text(t);
		});
		Build<ControlType>("ControlType", parent, (c, t) =>
		{
			c.m_MainButtons = Holdables(t, 1f, "Touch", "Swipe", "Stick", "Tilt");
			c.m_Calibrate = Button(t, -1f, 1f, "Calibrate").gameObject.AddComponent<HoldableButton>();
			c.m_InvertForwardCheckbox = Check(t, 0f, 1f, "Invert");
			c.m_SensitivityScrollbar = Bar(t, 3f, 2.5f, 3f);
			c.m_SensitivityText = Text(t);
			c.m_DescriptionText = Text(t);
			c.m_Orientation_Text = Text(t);
			c.m_OrientationCaption_Text = Text(t);
		});
		Build<GraphicsType>("GraphicsType", parent, (g, t) =>
		{
			g.m_MainButtons = Holdables(t, -1f, "Fastest", "Normal", "High Res");
			g.m_ApplyingMessage = Child(t, "Applying", 0f, -2f);
			g.m_DescriptionText = Text(t);
		});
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
