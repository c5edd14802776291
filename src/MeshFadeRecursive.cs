/*
 * Fades every MeshRenderer under this object together, keeping each between 0 and the alpha its
 * material had in Awake. OnFadeComplete is raised only after every renderer has reached its limit.
 * The Start methods clear the per-renderer completion flags, IncrementAlpha sets each flag as its
 * renderer hits 0 or its maximum, and FadeComplete checks them every frame.
 */
using UnityEngine;

public class MeshFadeRecursive : MonoBehaviour
{
		public enum FadeState
	{
		None,
		FadeIn,
		FadeOut
	}
	
	public delegate void OnFadeComplete_EventHandler(FadeState fadeState);
	public event OnFadeComplete_EventHandler OnFadeComplete;
	
	private FadeState m_FadeState;
	public float m_FadeSpeed = 5f;
	private MeshRenderer[] m_MeshRenderers;
	/// <summary>
	/// Matches m_MeshRenderers by index; a renderer authored at 0.5 alpha never fades in above 0.5.
	/// </summary>
	private float[] m_MaxAlphas;
	private bool[] m_FadeComplete;
	
	void Awake ()
	{
		m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();	
		m_MaxAlphas = new float[m_MeshRenderers.Length];
		m_FadeComplete = new bool[m_MeshRenderers.Length];
		
		for(int i=0;i<m_MeshRenderers.Length;i++)
		{
			m_MaxAlphas[i] = m_MeshRenderers[i].material.color.a;
		}
	}
	
	public FadeState CurrentState
	{
		get{return m_FadeState;}
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void ResetCompleteFlags()
	{
		for(int i=0; i<m_FadeComplete.Length;i++)
		{
			m_FadeComplete[i]=false;
		}  
	}
	
	/// <summary>
	/// True only when all flags are set; with no child renderers the loop is empty and it is true
	/// at once, so a fade ends on its first Update.
	/// </summary>
	bool FadeComplete
	{
		get{
			for(int i=0; i<m_FadeComplete.Length;i++)
			{
				if(!m_FadeComplete[i]) return false;
				
			}	
			return true;
		}
	}
	void Update ()
	{
	
			switch(m_FadeState)
			{
				case FadeState.FadeOut:
				
					if(IncrementAlpha(-m_FadeSpeed * Time.deltaTime))
					{
						//ONlY FIRE event if all meshes completed fading
						m_FadeState = FadeState.None;
						if(OnFadeComplete != null)
						{
							OnFadeComplete(FadeState.FadeOut);
						}
					}	
									
					break;
				case FadeState.FadeIn:
				
					if(IncrementAlpha(m_FadeSpeed * Time.deltaTime))
					{
						m_FadeState = FadeState.None;
						if(OnFadeComplete != null)
						{
							OnFadeComplete(FadeState.FadeIn);
						}
					}				
				
					break;
				}
	}
	

	
	public void SetAlpha(float a)
	{
		for(int i=0;i<m_MeshRenderers.Length;i++)
		{
			Color color = m_MeshRenderers[i].material.color;
			// Clamping to the captured maximum is why StartFadeOut's SetAlpha(1) starts each
			// renderer at its own maximum rather than fully opaque.
			color.a = Mathf.Clamp(a,0f,m_MaxAlphas[i]);
			m_MeshRenderers[i].material.color = color;
		}
	}
	
	bool IncrementAlpha(float alphaToAdd)
	{
		for(int i=0;i<m_MeshRenderers.Length;i++)
		{
			
			Color color = m_MeshRenderers[i].material.color;
			// Clamped to 0..1 and then to the per-renderer maximum; with max 0.5, speed 5 and 0.02
			// s frames, each step is 0.1, so a fade-in from 0 completes on the fifth frame.
			float newAlpha = Mathf.Clamp01(color.a+alphaToAdd);
			color.a = Mathf.Clamp(newAlpha,0f,m_MaxAlphas[i]);
			
			//mark complete if we have reached limits
			if(alphaToAdd<0f && color.a == 0f)
			{
				// Flags stay set once reached, so renderers that finish early hold their limit
				// while the rest catch up.
				m_FadeComplete[i]=true;
			}else if(alphaToAdd>0f && color.a == m_MaxAlphas[i])
			{
				m_FadeComplete[i]=true;
			}
			m_MeshRenderers[i].material.color=color;
		}
		return FadeComplete;
	}
	
	//Max alpha of 1
	public void StartFadeIn(float speed)
	{
		SetAlpha(0f);
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeIn;
		//clear flags
		ResetCompleteFlags ();
	}
	
	//Start alpha of 1
	public void StartFadeOut(float speed)
	{
		SetAlpha(1f);
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeOut;
		//clear flags
		ResetCompleteFlags ();
	}
	

	

	
}
