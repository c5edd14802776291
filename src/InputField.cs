/*
 * Collects a line of text into a TextMesh from keyboard input each frame and, outside the editor,
 * from the on-screen touch keyboard. Show binds the target, clears it and m_Value, and enables the
 * cursor. Update appends allowed characters, handles backspace and return, and closes input when
 * the touch keyboard goes inactive. Hide unbinds the target so Update stops. InputComplete
 * receives the final text, masked with asterisks when m_IsPassword is set.
 */
using UnityEngine;

[RequireComponent (typeof(Clickable3DObject))]
public class InputField : MonoBehaviour 
{
	public string m_IgnoredChracters = "|,./;'[]\\<>?:\"{}!@#$%^&*()-=_+ ";

	public int m_MaxLength = 10;

	[HideInInspector] public string m_Value = string.Empty;

	[HideInInspector] public Clickable3DObject m_TextInput;

	private TouchScreenKeyboard m_iPhoneKeyboard;

	private Transform m_Transform;
	private bool m_KeyboardShown;

	[HideInInspector] public FlashingTextCursor3D m_FlashingCursor;

	private TextMesh m_InputTarget;

	public Vector2 m_Dimensions = new Vector2(0.5f,0.1f);

	public bool m_IsPassword;

	private Rect m_InputPosition;

	public GUIStyle m_GuiStyle;

	public delegate void InputComplete_EventHandler(InputField sender, string text);
		public event InputComplete_EventHandler InputComplete;	

	// Use this for initialization
	void Awake ()
	{
		m_TextInput = GetComponent<Clickable3DObject>();
		m_FlashingCursor = GetComponentInChildren<FlashingTextCursor3D>();
		m_Transform = transform;
	}

	void OnEnable ()
	{
	}
	
	public void Show(ref TextMesh target)
	{
		if (!Application.isEditor) 
		{
			TouchScreenKeyboard.hideInput = false;
			var type = TouchScreenKeyboardType.ASCIICapable;
           
			m_iPhoneKeyboard = TouchScreenKeyboard.Open(string.Empty ,type);
			m_KeyboardShown = true;		
		}

		m_InputTarget = target;
		
		target.text = string.Empty;

		if(m_FlashingCursor != null)
		{
			m_FlashingCursor.enabled = true;
		}

		m_Value = string.Empty;
	}

	public void Hide()
	{
		if(m_FlashingCursor != null)
		{
			m_FlashingCursor.enabled = false;
		}

		m_KeyboardShown = false;
		m_InputTarget = null;
	}

	void Update()
	{
		if(m_InputTarget == null)
		{
			return;
		}

		var chars = Input.inputString.ToCharArray();
		
		foreach(var c in chars)
		{
			// Backspace Pressed
			if (c == '\b')
			{
				if (m_InputTarget.text.Length > 0)
				{
					// The displayed text and m_Value are trimmed separately because the display
					// may be masked while m_Value holds the typed characters.
					m_InputTarget.text = m_InputTarget.text.Substring(0, m_InputTarget.text.Length - 1);

				}

				if (m_Value.Length > 0)
				{
					m_Value = m_Value.Substring(0, m_Value.Length - 1);
				}
			}
			// Return Pressed
			else if (c == '\n' || c == '\r')
			{
				SendComplete(m_Value);
				Hide();
				// Returning here drops any characters left in this frame's input.
				return;
			}
			// Ignore the chracters in the array, and avoid going over the max characer count.
			else if (!IsCharIgnored(c) && m_InputTarget.text.Length < m_MaxLength)
			{
				m_Value += c;
				m_InputTarget.text = ApplyPassword(m_Value);
			}
		}

		// When the touch keyboard closes, its text replaces the typed value; the completion event
		// is sent only if it closed as done.
		if (m_KeyboardShown && m_iPhoneKeyboard.active == false)
		{
			UpdateValue(m_iPhoneKeyboard.text);

			if (m_iPhoneKeyboard.done && InputComplete != null)
			{
				SendComplete(m_iPhoneKeyboard.text);
			}

			Hide();
		}
	}

	void UpdateValue(string text)
	{
		// Truncates overlong text: with a maximum of 10, a 12-character string keeps its first 10
		// characters.
		if(text.Length > m_MaxLength)
		{
			text = text.Substring(0, m_MaxLength);
		}
		
		m_Value = text;
	}

	void SendComplete(string text)
	{
		UpdateValue(text);
		if (InputComplete != null)
			InputComplete(this, ApplyPassword(m_Value));
	}

	string ApplyPassword(string value)
	{
		if(m_IsPassword)
		{
			return new string('*', value.Length);
		}

		return value;
	}

	bool IsCharIgnored(char c)
	{
		// Each character is tested as a one-character substring of the ignore list.
		return m_IgnoredChracters.Contains(c.ToString());
	}
}
