/*
 * Draws a promo-code entry screen with immediate-mode GUI: a background box, a full-screen
 * caption, a centred text field, and SUBMIT and EXIT buttons, shown and hidden by toggling the
 * whole object.
 */
using UnityEngine;

public class GUI_RedeemPromoCode : MonoBehaviour {

	#region REFERENCES
	public static GUI_RedeemPromoCode mSelf = null;
	
	public GUIContent m_BGContent = null;
	public GUIStyle m_BGStyle = null;
	
	public GUIContent m_CaptionContent = null;
	public GUIStyle m_CaptionStyle = null;

	string m_PromoCode = string.Empty;
	#endregion
	
	#region STANDARD METHODS
	void Awake()
	{
		mSelf = this;
	}
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnGUI()
	{
		// Sized to the pixel dimensions of the style's normal background texture, so that texture
		// must be assigned or this throws.
		GUI.Box(
			new Rect(
				0f,
				0f,
				m_BGStyle.normal.background.width,
				m_BGStyle.normal.background.height
				),
			m_BGContent, m_BGStyle);
			
		GUI.Box(
			new Rect(
				0,
				0,
				Screen.width,
				Screen.height
				),
			m_CaptionContent, m_CaptionStyle);
			
		// TextField returns the edited text each frame, so it must be stored back for typed
		// characters to persist.
		m_PromoCode = GUI.TextField(
			new Rect(
				Screen.width * 0.25f,
				100,
				Screen.width * 0.5f,
				Screen.height * 0.1f
				),
			m_PromoCode
			);
			
		GUI.Button(
			new Rect(
				(Screen.width * 0.5f) - 120,
				150,
				100,
				60
				),
			"SUBMIT"
			);
			
		GUI.Button(
			new Rect(
				(Screen.width * 0.5f) + 120,
				150,
				100,
				60
				),
			"EXIT"
			);
	}
	#endregion
	
	#region UTILITY METHODS
	/// <summary>
	/// Once the object is inactive, Unity stops calling OnGUI, so nothing is drawn.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	public void Show()
	{
		gameObject.SetActiveRecursively(true);
	}
	#endregion
}
