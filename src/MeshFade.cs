/*
 * Fades a single mesh's material alpha in or out at a per-second speed, and can copy that alpha to
 * the child renderers. When a fade finishes it raises OnFadeComplete with the direction that
 * finished, and it can then deactivate the object. StartFadeIn and StartFadeOut set the starting
 * alpha and the state; Update advances the alpha each frame until it reaches its bound.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MeshFade : MonoBehaviour
{
		public enum FadeState
	{
		None,
		FadeIn,
		FadeOut
	}
	
	public delegate void OnFadeComplete_EventHandler(FadeState fadeState);
	public event OnFadeComplete_EventHandler OnFadeComplete;
	
	private MeshRenderer m_MeshRenderer;
	public Color m_Color;
	private float m_FadeSpeed;
	private FadeState m_FadeState;
	
	public bool m_DisableOnComplete;
	
	/* 
	 * Some meshes have child meshes that we want to fade also when using the classic
	 * mesh fade functionality. This is for backwards compatibility
	 */
	public bool m_FadeChildren;
	/// <summary>
	/// Collected with GetComponentsInChildren, which includes this object's own renderer, so with
	/// m_FadeChildren set that renderer is written twice per frame.
	/// </summary>
	private Renderer[] m_ChildRenderers;
	
	void Awake ()
	{
		m_MeshRenderer = GetComponent<MeshRenderer>();
		m_ChildRenderers = GetComponentsInChildren<Renderer>();
	}
	
	public FadeState CurrentState
	{
		get{return m_FadeState;}
	}
	
	public float CurrentAlpha
	{
		// Reports the stored m_Color alpha; neither SetAlpha nor Update writes m_Color, so this
		// value does not follow a fade in progress.
		get{return m_Color.a;}
	}
	
	public Color CurrentColor
	{
		get{return m_Color;}
	}
	
	
	
	public void SetAlpha(float a)
	{
		Color color = m_Color;
		color.a = a;
		// The RGB comes from m_Color, so setting alpha also replaces the material's colour; child
		// renderers are not touched here.
		m_MeshRenderer.material.color = color;
		
	}
	
	//Max alpha of 1
	public void StartFadeIn(float speed)
	{
		SetAlpha(0f);
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeIn;
	}
	
	//Start alpha of 1
	public void StartFadeOut(float speed)
	{
		SetAlpha(1f);
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeOut;
	}
	

	
	void Update ()
	{
		switch(m_FadeState)
		{
		case FadeState.FadeIn:
				Color cur = m_MeshRenderer.material.color;
				if(cur.a<1f)
				{
					// The step is speed × deltaTime, capped at 1 per frame; at speed 2 with 0.02 s
					// frames, alpha rises by 0.04 a frame, about 25 frames from 0. The last step
					// can carry alpha past 1, and completion is only seen on the frame after that.
					cur.a += Mathf.Clamp(m_FadeSpeed * Time.deltaTime,0f,1f);
					m_MeshRenderer.material.color = cur;
					if(m_FadeChildren && m_ChildRenderers!=null)
					{
						for(int i=0; i<m_ChildRenderers.Length;i++)
						{
							Color color = m_ChildRenderers[i].material.color;
							color.a = cur.a;
							m_ChildRenderers[i].material.color = color;
						}
					}
				}else{
					m_FadeState = FadeState.None;
					if(OnFadeComplete != null)
					{
						OnFadeComplete(FadeState.FadeIn);
					}
					// Deactivation follows a finished fade-in as well as a finished fade-out.
					if(m_DisableOnComplete)
					{
						gameObject.SetActive(false);
					}
				}
				break;
			case FadeState.FadeOut:
				Color cur2 = m_MeshRenderer.material.color;
				if(cur2.a>0f)
				{
					cur2.a -= Mathf.Clamp(m_FadeSpeed * Time.deltaTime,0f,1f);
					m_MeshRenderer.material.color = cur2;
					if(m_FadeChildren && m_ChildRenderers!=null)
					{
						for(int i=0; i<m_ChildRenderers.Length;i++)
						{
							Color color = m_ChildRenderers[i].material.color;
							color.a = cur2.a;
							m_ChildRenderers[i].material.color = color;
						}
					}
				}else{
					m_FadeState = FadeState.None;
					if(OnFadeComplete != null)
					{
						OnFadeComplete(FadeState.FadeOut);
					}
					if(m_DisableOnComplete)
					{
						gameObject.SetActive(false);
					}
				}
				break;
			}	
	}
}
