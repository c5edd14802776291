using UnityEngine;

/// <summary>
/// Reveals text one character at a time and raises OnTypingComplete when the last character
/// appears.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class TypingText : MonoBehaviour 
{
	private TextMesh m_TextMesh;

	public Color m_Color		= Color.white;

	/// <summary>
	/// Time in seconds between characters. At 0.075, a 40-character caption takes about 3 seconds.
	/// </summary>
	public float m_DelayPerChar	= 0.075f;

	public string m_Text;
	public AudioClip m_TypingAudio;

	private int m_CharIndex;
	private float m_LastCharAdded;
	private char[] m_Chars;

	public delegate void OnTypingComplete_EventHandler(TypingText sender);
	public event OnTypingComplete_EventHandler OnTypingComplete;

	// Use this for initialization
	void Awake () 
	{
		// get a reference to the text mesh
		m_TextMesh = GetComponent<TextMesh>();

		// apply the init color and clear the text
		m_TextMesh.GetComponent<Renderer>().material.color = m_Color;
		m_TextMesh.text = string.Empty;
	}

	public void SetColor(Color color)
	{
		m_TextMesh.GetComponent<Renderer>().material.color = color;
		m_Color = color;
	}

	public void SetText(string text)
	{
		SetText(text, false);
	}

	/// <summary>
	/// With forceImmediateUpdate, the whole text appears at once and no completion event is raised.
	/// </summary>
	public void SetText(string text, bool forceImmediateUpdate)
	{
		m_Text = text;
		m_Chars = m_Text.ToCharArray();

		if (forceImmediateUpdate)
		{
			m_TextMesh.text = text;
			m_CharIndex = m_Chars.Length;
			m_LastCharAdded = m_Chars.Length;
		}
		else
		{
			m_TextMesh.text = string.Empty;
			m_CharIndex = 0;
			m_LastCharAdded = 0;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Adds at most one character per frame, so a delay shorter than a frame still types one
		// character each frame.
		if(m_Chars != null && // if there are chars to display
			m_CharIndex < m_Chars.Length && // and chars left to display
			m_LastCharAdded + m_DelayPerChar < Time.time)	// and time to display them
		{
			// get the next character to display
			m_TextMesh.text += m_Chars[m_CharIndex];

			// increment to the next character index
			m_CharIndex++;

			// set the time
			m_LastCharAdded = Time.time;

			// play the typing audio
			Audio_PlayTyping();

			// fire the typing complete event if no more characters left
			if(m_CharIndex >= m_Chars.Length && OnTypingComplete != null)
			{
				OnTypingComplete(this);
			}
		}
	}

	// plays audio at the specified volume
	private void Audio_PlayTyping()
	{
		if(m_TypingAudio != null && SharedCode.GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(m_TypingAudio, transform.position, SharedCode.GameOptions.SoundVolume);
	}
}
