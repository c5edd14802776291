using UnityEngine;

[RequireComponent (typeof (TextMesh))]
public class TextMeshFade : MonoBehaviour {

	public enum FadeState {None, FadeIn, FadeOut};
	
	private TextMesh m_TextMesh;
	
	public Color m_Color = Color.red;
	
	private float m_FadeSpeed;
	
	private FadeState m_FadeState = FadeState.None;
	
	/// <summary>
	/// Raised once per fade, the frame after alpha reaches its limit. The state is already None
	/// when handlers run, so a handler may start another fade.
	/// </summary>
	public delegate void OnFadeComplete_EventHandler(TextMeshFade sender, FadeState fadeState);
    public event OnFadeComplete_EventHandler OnFadeComplete = null;
	
	// Use this for initialization
	void Awake () {
		m_TextMesh = GetComponent<TextMesh>();
	}
	
	/// <summary>
	/// Keeps the RGB of m_Color and replaces only alpha. Reading Renderer.material gives this
	/// renderer its own material instance, so the shared prefab material is left alone.
	/// </summary>
	public void SetAlpha(float a)
	{
		Color newCol = m_Color;
		newCol.a = a;
		
		m_TextMesh.gameObject.GetComponent<Renderer>().material.color = newCol;
	}
	
	/// <summary>
	/// Starts the fade in.
	/// </summary>
	/// <param name='speed'>
	/// Speed.
	/// </param>
	public void StartFadeIn (float speed) {
		
		// setup the initial fade 
		SetAlpha(0);
		// Speed is alpha per second, so a speed of 2 fades fully in 0.5 s. A zero or negative
		// speed adds nothing each frame, so the fade never completes.
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeIn;
	}
	
	/// <summary>
	/// Starts the fade out.
	/// </summary>
	/// <param name='speed'>
	/// Speed.
	/// </param>
	public void StartFadeOut (float speed) {
		
		// setup the initial fade
		SetAlpha(1);
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeOut;
	}
	
	// Update is called once per frame
	void Update () {
		
		switch(m_FadeState)
		{
			case FadeState.FadeIn:
			{
			
				Color matCol = m_TextMesh.gameObject.GetComponent<Renderer>().material.color;
				if(matCol.a < 1)
				{
					// The last step can push alpha slightly past 1. The next frame sees that and
					// completes.
					matCol.a += Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0, 1);
					// we need to do this due to us having to make a copy of the original material
					// due to the prefab's material being persmanent
					m_TextMesh.gameObject.GetComponent<Renderer>().material.color = matCol;
				}
				else
				{
					m_FadeState = FadeState.None;
					if(OnFadeComplete != null)
					{
						OnFadeComplete(this, FadeState.FadeIn);
					}
					
				}
				
				break;
			}
			
			case FadeState.FadeOut:
			{
				
				Color matCol = m_TextMesh.gameObject.GetComponent<Renderer>().material.color;
				if(matCol.a > 0)
				{
					// The last step can push alpha below 0. The next frame sees that and
					// completes.
					matCol.a -= Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0, 1);
					// we need to do this due to us having to make a copy of the original material
					// due to the prefab's material being persmanent
					m_TextMesh.gameObject.GetComponent<Renderer>().material.color = matCol;
				}
				else
				{
					m_FadeState = FadeState.None;
					if(OnFadeComplete != null)
					{
						OnFadeComplete(this, FadeState.FadeOut);
					}
				}
				
				break;
			}
		}
		
	}
}
