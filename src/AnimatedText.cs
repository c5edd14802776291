/*
 * Drives one pooled text mesh: Launch shows it with new text and replays its clip from the start,
 * and Kill stops it and deactivates it so it is free again.
 */
using UnityEngine;

public class AnimatedText : MonoBehaviour {
	private Animation m_Animation;
	private TextMesh m_TextMesh;
	private AnimationClip m_Clip;
	
	void Awake () {
		m_Animation = GetComponent<Animation>();
		m_Animation.wrapMode = WrapMode.PingPong;
		m_TextMesh = GetComponent<TextMesh>();
		m_Clip = m_Animation.clip;
		m_Animation[m_Clip.name].speed = 0.25f;
	}

	void Start () {
	}

	void Update () {
	}
	
	public void Launch ( string caption ) {
		gameObject.SetActive( true );
		m_TextMesh.text = caption;
		m_Animation.Rewind();
		m_Animation.Play();
	}

	public void Kill () {
		m_Animation.Stop();
		gameObject.SetActive( false );
	}

}
