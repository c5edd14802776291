/*
 * Shows a coloured caption and fades it out after a delay. Update steps the alpha of every child
 * mesh renderer in the current fade direction. When the alpha reaches its end, Update resets the
 * state to None and raises OnFadeComplete once. Show restores full opacity and schedules the
 * fade-out through Invoke, cancelling any pending one so that the newest caption gets the full
 * delay.
 */
using UnityEngine;

public class EventCaption : MonoBehaviour 
{
	public static EventCaption mSelf;

	public enum FadeState
	{
		None = 0,
		FadeIn,
		FadeOut,
	}
	public delegate void OnFadeComplete_EventHandler(FadeState fadeState);
	public event OnFadeComplete_EventHandler OnFadeComplete;

	FadeState m_FadeState;
	MeshRenderer[] m_MeshRenderers;
	TextMesh m_TextMesh;
	/// <summary>
	/// Alpha change per second. Each frame's step is clamped to at most 1.
	/// </summary>
	float m_FadeSpeed = 5;

	void Awake () 
	{
		mSelf = this;
		m_TextMesh = GetComponentInChildren<TextMesh>();
		m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();
	}

	void Start()
	{

	}

	// Update is called once per frame
	void Update () 
	{
		switch (m_FadeState)
		{
			case FadeState.FadeOut:
				// Example: at speed 1 and 60 fps each step is about 0.0167, so a full fade-out
				// takes about a second.
				if (IncrementAlpha(-Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0, 1)))
				{
					m_FadeState = FadeState.None;

					if (OnFadeComplete != null)
						OnFadeComplete(FadeState.FadeOut);
				}
			break;
			
			case FadeState.FadeIn:
				if (IncrementAlpha(Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0, 1)))
				{
					m_FadeState = FadeState.None;

					if (OnFadeComplete != null)
						OnFadeComplete(FadeState.FadeIn);
				}
				break;
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Show(string caption, Color color)
	{
		Show(caption, color, .65f);
	}

	public void Show(string caption, Color color, float fadeDelay)
	{
		gameObject.SetActive(true);
		m_TextMesh.text = caption;
		// Stops any running fade so that Update leaves the new caption alone until the delayed
		// fade-out starts.
		m_FadeState = FadeState.None;
		SetColor(color);
		SetAlpha(1);
		CancelInvoke("InvokeFadeOut");
		Invoke("InvokeFadeOut", fadeDelay);
	}
	
	void InvokeFadeOut()
	{
		StartFadeOut(1);
	}
	
	//---------------------------------------
	void SetAlpha( float a )
	{
		for( int i=0; i < m_MeshRenderers.Length; i++ )
		{
			Color col = m_MeshRenderers[i].material.color;
			col.a = a;
			m_MeshRenderers[i].material.color = col;
		}
	}
	
	void SetColor( Color color )
	{
		for (int i=0; i < m_MeshRenderers.Length; i++)
		{
			m_MeshRenderers[i].material.color = color;
		}
	}
	
	/// <summary>
	/// Clamps each renderer's new alpha to 0..1. It returns true if any renderer reached the end of
	/// the current direction, 0 when fading out and 1 when fading in.
	/// </summary>
	bool IncrementAlpha( float alphaToAdd )
	{
		bool isComplete = false;
		for( int i=0; i < m_MeshRenderers.Length; i++ )
		{
			Color col = m_MeshRenderers[i].material.color;
			col.a = Mathf.Clamp01(col.a + alphaToAdd); 
			if (alphaToAdd < 0 && col.a == 0)
			{
				isComplete = true;
			}
			else if (alphaToAdd > 0 && col.a == 1)
			{
				isComplete = true;
			}
			m_MeshRenderers[i].material.color = col;
		}
		return isComplete;
	}
	
	public void StartFadeIn(float speed)
	{
		// Each fade starts from the opposite end, so a fade-in always runs the full range from 0
		// to 1.
		SetAlpha(0);
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeIn;
	}
	
	public void StartFadeOut(float speed)
	{
		SetAlpha(1);
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeOut;
	}
	//---------------------------------------
}
