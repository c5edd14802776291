/*
 * Drives the profile name entry panel. Tapping the text field opens the device touch keyboard, and
 * Update polls it; when it closes after a confirmed entry, the typed text goes into both the
 * displayed TextMesh and Value. OK hands over to Profiles.ValidateProfileName, and Cancel hides
 * the input and reloads the profile buttons.
 */
using UnityEngine;

public class InputScreen : MonoBehaviour {
	
	public static InputScreen mSelf;
	public Clickable3DObject m_ButtonCancel;
	public Clickable3DObject m_ButtonOk;
	public Clickable3DObject m_TextInput;
	public Vector2 m_InputDimensions = new Vector2(0.6f, 0.3f);
	TouchScreenKeyboard m_TouchScreenKeyboard;
	TextMesh m_TextMesh;
	MeshRenderer m_InputRenderer;
	bool m_KeyboardShown = false;
	string m_Value = string.Empty;
	Rect m_InputPosition;
	public GUIStyle m_InputStyle;
	Transform m_Transform;
	FlashingTextCursor3D m_FlashingTextCursor3D;
	
	// Use this for initialization
	void Awake () {
		mSelf = this;
		m_ButtonCancel.OnMousePressed += m_ButtonCancel_OnMousePressed;
		m_ButtonOk.OnMousePressed += m_ButtonOk_OnMousePressed;
		m_TextInput.OnMousePressed += m_TextInput_OnMousePressed;
		
		m_TextMesh = m_TextInput.GetComponentInChildren<TextMesh>();
		m_InputRenderer = m_TextInput.GetComponent<MeshRenderer>();
		m_Transform = this.transform;
		m_FlashingTextCursor3D = GetComponentInChildren<FlashingTextCursor3D>();
	}
	
	public string Value {
		get { return m_Value; }
		set { m_Value = value; }
	}
	
	void m_TextInput_OnMousePressed (object sender, int fingerID)
	{
		
		// No touch keyboard opens in the editor, so there Value changes only through its setter.
		if( !Application.isEditor ) {
			TouchScreenKeyboard.hideInput = false;
			m_TouchScreenKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.ASCIICapable );
			m_KeyboardShown = true;
		}
	}

	void m_ButtonOk_OnMousePressed (object sender, int fingerID)
	{
		Profiles.mSelf.ValidateProfileName();
	}

	void m_ButtonCancel_OnMousePressed (object sender, int fingerID)
	{
		Profiles.mSelf.ShowInput( false );
		Profiles.mSelf.LoadProfileButtons();
	}

	// Update is called once per frame
	void Update () {
	
		// Reacts only once the keyboard has closed; if it closed without done, the old text and
		// Value stay and only the flag is reset.
		if (m_KeyboardShown && !m_TouchScreenKeyboard.active)
		{
			if (m_TouchScreenKeyboard.done) {
				m_TextMesh.text = m_TouchScreenKeyboard.text;
				m_Value = m_TouchScreenKeyboard.text;
			}
			
			m_KeyboardShown = false;
		}
		
	}
	
	void Start() {
		
	}
	
	/// <summary>
	/// Each time the panel is shown the displayed text is cleared, but m_Value keeps its previous
	/// content.
	/// </summary>
	void OnEnable() {
		m_TextMesh.text = string.Empty;
	}


}
