/*
 * Draws a GUI bar below a sprite whose width tracks the sprite's current health. Start resolves
 * the SpriteBase (from this object if none is assigned) and its child renderer, caching the
 * pixels-per-health ratio and the renderer's extents. Update recomputes the bar's screen rectangle
 * each frame unless the game is paused. OnGUI draws that rectangle only while health is positive
 * and the sprite has entered the screen.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HealthMeter : MonoBehaviour
{
	public SpriteBase m_SpriteBase;
	public Vector2 m_MeterSize = new Vector2(50.0f, 5.0f);

	private Renderer m_Renderer;
	private Transform m_RendererTransform;
	public GUIStyle m_GUIStyle_Texture;

	private float m_barWidthPercent;

	private Vector3 m_boundSize;

	private Rect m_MeterRect;
	
	// Use this for initialization
	void Start () 
	{
		if(m_SpriteBase == null)
		{
			m_SpriteBase = GetComponent<SpriteBase>();
		}
	
		m_Renderer = m_SpriteBase.GetComponentInChildren<Renderer>();
		// Pixels of bar per point of health; with a width of 50 and max health 100 this is 0.5, so
		// 40 health gives a 20-pixel bar.
		m_barWidthPercent = m_MeterSize.x / m_SpriteBase.m_MaxHealth;
		m_boundSize = m_Renderer.bounds.extents;
		m_RendererTransform = m_Renderer.transform;
	}

	// Update is called once per frame
	void Update () 
	{
		if(PauseButton.mGamePaused)
		{
			return;
		}

		CalculateScreenPosition();
	}

	void CalculateScreenPosition()
	{
		Vector3 screenPositon = m_RendererTransform.position;
		screenPositon.y = -screenPositon.y;
		// Shifts left by half the renderer's width and uses the bounds' lowest y, so the bar
		// starts at the sprite's bottom-left corner.
		screenPositon.x -= m_boundSize.x;
		screenPositon.y = m_Renderer.bounds.min.y;
		screenPositon = Camera.allCameras[0].WorldToScreenPoint(screenPositon);

		// Screen y counts up from the bottom, GUI y down from the top.
		m_MeterRect = new Rect((screenPositon.x), (Screen.height - screenPositon.y) , (int)(m_barWidthPercent * m_SpriteBase.m_Health), m_MeterSize.y);
	}
	
	void OnGUI () 
	{
		if (m_SpriteBase.m_Health > 0 && m_SpriteBase.m_HasEnteredScreen)
		{ 		
			GUI.Box (m_MeterRect, string.Empty, m_GUIStyle_Texture);
		}
	}
}
