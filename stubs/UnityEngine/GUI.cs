// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent): nothing is drawn; a button is pressed by the pointer.
namespace UnityEngine
{
	[System.Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
	}

	[System.Serializable]
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	[System.Serializable]
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public static class GUI
	{
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { }
		public static bool Button(Rect position, string text) { return Button(position, text, null); }

		// pressed on the frame the pointer goes up inside the rect: GUI space (origin top-left, y down) through matrix
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Vector3 min = matrix.MultiplyPoint3x4(new Vector3(position.xMin, position.yMin, 0f)), max = matrix.MultiplyPoint3x4(new Vector3(position.xMax, position.yMax, 0f));
			return Input.GetMouseButtonUp(0) && new Rect(min.x, min.y, max.x - min.x, max.y - min.y).Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, GUIStyle style) { return text; }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return text; }
	}

	public static class GUILayout
	{
		public static void Label(string text) { }
	}

	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1 }

	// no on-screen keyboard: it opens and stays active with its text until the host, finding it as current, sets it done
	public sealed class TouchScreenKeyboard
	{
		public static bool hideInput { get; set; }
		// host only: the keyboard opened last
		public static TouchScreenKeyboard current { get; private set; }
		public string text { get; set; }
		public bool active { get; set; } = true;
		public bool done { get; set; }

		TouchScreenKeyboard(string text) { this.text = text; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default) { return current = new TouchScreenKeyboard(text); }
	}
}
