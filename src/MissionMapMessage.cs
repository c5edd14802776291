/*
 * Shows a text message through the singleton mSelf. The message fades in over 2 s, holds for
 * m_WaitDuration seconds, fades out over 2 s and then deactivates itself. The fades are done by a
 * MeshFadeRecursive on the same object, and its completion event moves the message from stage to
 * stage.
 */
using UnityEngine;

public class MissionMapMessage : MonoBehaviour
{
	public static MissionMapMessage mSelf;
	private MeshFadeRecursive m_MeshFadeRecursive;
	private float m_WaitDuration = 2f;
	private float m_WaitStarted;
	private TextMesh m_TextMesh;
	
	void Awake ()
	{
		mSelf = this;
		m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
		m_TextMesh = GetComponentInChildren<TextMesh>();
		m_MeshFadeRecursive.OnFadeComplete += new MeshFadeRecursive.OnFadeComplete_EventHandler(m_MeshFadeRecursive_OnFadeComplete);
	}
	

	void m_MeshFadeRecursive_OnFadeComplete (MeshFadeRecursive.FadeState fadeState)
	{
		switch(fadeState)
		{
			case MeshFadeRecursive.FadeState.FadeIn:
				//start wait
				m_WaitStarted = Time.time;
				break;
			case MeshFadeRecursive.FadeState.FadeOut:
				Hide();
				break;
		}
	}
	
	void Start ()
	{
		Hide();
	}
	
	void Update ()
	{
		// A zero m_WaitStarted means no hold is pending; Show resets it, so a new message cancels
		// a pending fade-out of the previous one.
		if(m_WaitStarted >0f && 
			m_WaitStarted + m_WaitDuration < Time.time)
		{
			m_WaitStarted = 0f;
			//wait done
			m_MeshFadeRecursive.StartFadeOut(2f);
		}
	}
	
	public void Show(string message)
	{
		m_WaitStarted = 0f;
		m_TextMesh.text = message;
		gameObject.SetActive(true); 
		m_MeshFadeRecursive.StartFadeIn(2f);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
