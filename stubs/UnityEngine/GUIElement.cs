// Stand-in for UnityEngine's legacy GUIElement, GUITexture, GUIText and GUILayer (screen rects and hit tests; nothing is drawn).
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
		public virtual Rect GetScreenRect(Camera camera = null) { return new Rect(); }
		public bool HitTest(Vector3 screenPosition, Camera camera = null) { return GetScreenRect(camera).Contains(screenPosition); }
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// centred on the position (viewport), localScale a fraction of the screen, plus the pixel inset
		public override Rect GetScreenRect(Camera camera = null)
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w * 0.5f + pixelInset.x, p.y * Screen.height - h * 0.5f + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}
	}

	public sealed class GUIText : GUIElement
	{
		public string text = "";
		public Color color = Color.white;
		public Vector2 pixelOffset;
		public int fontSize;
		public TextAnchor anchor;
		public Material material;

		// an estimate: half the font size per character, one font size per line
		public override Rect GetScreenRect(Camera camera = null)
		{
			float size = fontSize > 0 ? fontSize : 16f;
			string[] lines = text.Split('\n');
			float w = 0f;
			foreach (string l in lines) w = Mathf.Max(w, l.Length * size * 0.5f);
			float h = lines.Length * size;
			Vector3 p = transform.position;
			float x = p.x * Screen.width + pixelOffset.x, y = p.y * Screen.height + pixelOffset.y;
			int a = (int)anchor;
			x -= (a % 3) * w * 0.5f;
			y -= (2 - a / 3) * h * 0.5f;
			return new Rect(x, y, w, h);
		}
	}

	public sealed class GUILayer : Behaviour
	{
		// the frontmost (highest z) active element under the point
		public GUIElement HitTest(Vector3 screenPosition)
		{
			GUIElement best = null;
			foreach (Object o in Engine.FindObjects(typeof(GUIElement), false))
			{
				GUIElement e = (GUIElement)o;
				if (e.enabled && e.HitTest(screenPosition) && (best == null || e.transform.position.z > best.transform.position.z)) best = e;
			}
			return best;
		}
	}
}
