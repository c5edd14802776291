/*
 * Blinks a text cursor on the attached TextMesh: every m_FlashDelay seconds an empty text gains a
 * "|", and any other text is trimmed and has every "|" removed.
 */
using UnityEngine;


[RequireComponent(typeof(TextMesh))]
public class FlashingTextCursor3D : MonoBehaviour {
	
	TextMesh m_TextMesh;
	float m_LastFlash = 0;
	public float m_FlashDelay = 0.2f;
	
	// Use this for initialization
	void Awake () {
		m_TextMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		
		if( m_LastFlash + m_FlashDelay <= Time.time )
		{
			string text = m_TextMesh.text;
			
			if( text == string.Empty ) {
				text += "|";
			} else {
				text = text.Trim().Replace("|", string.Empty);
			}
			
			m_TextMesh.text = (text);
			
			m_LastFlash = Time.time;
		}
	
	}
}
