/*
 * Drives the mission-control background screen, reached through the static mSelf. Show activates
 * the screen, hides its Play and Config buttons and fades every child mesh in; the buttons appear
 * only once the fade-in finishes. Play starts a fade-out that, when done, switches LevelManager to
 * the Playing state and deactivates the screen. Config hands over to the inventory HUD at once.
 * Both buttons are ignored while a fade is running.
 */
using UnityEngine;

public class MissionControlBG : MonoBehaviour
{
		public static MissionControlBG mSelf;
		public enum FadeState
	{
		None,
		FadeIn,
		FadeOut
	}
	
	public delegate void OnFadeComplete_EventHandler(FadeState fadeState);
	public event OnFadeComplete_EventHandler OnFadeComplete;
	
	private FadeState m_FadeState;
	private float m_FadeSpeed=5f;
	private MeshRenderer[] m_MeshRenderers;
	
	//button intances
	public Clickable3DObject m_PlayButton;
	public Clickable3DObject m_ConfigButton;
	
	private bool m_Initialized;
	
	// Use this for initialization
	
	void Awake ()
	{
		mSelf = this;
		m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();	
		// Handlers are attached here, before Hide deactivates the object; both button references
		// must be assigned, or these lines throw.
		m_PlayButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_PlayButton_OnMouseUp);
		m_ConfigButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ConfigButton_OnMouseUp);
		Hide ();
	}
	
	void Start ()
	{

	}
	
	void m_ConfigButton_OnMouseUp (object sender, int fingerID)
	{
			//not allowed to fiddle while fading
		if(m_FadeState == FadeState.None)
		{
			// Switches straight to the inventory HUD in its Pregame mode and deactivates this
			// screen, with no fade.
			InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.Pregame);
			Hide();
		}
	}

	void m_PlayButton_OnMouseUp (object sender, int fingerID)
	{
		//not allowed to fiddle while fading
		if(m_FadeState == FadeState.None)
		{
			StartFadeOut(2f);
		}
	}
	
	void Update ()
	{
			switch (m_FadeState) {
			case FadeState.FadeOut:
					
					// The step is capped at 1 per frame and negated; since SetAlpha gives every
					// renderer the same start alpha, they all reach 0 on the same frame.
					if (IncrementAlpha (-Mathf.Clamp(m_FadeSpeed * Time.deltaTime,0f,1f))) {
							//ONlY FIRE event if all meshes completed fading
							m_FadeState = FadeState.None;
							if (OnFadeComplete != null) {
									OnFadeComplete (FadeState.FadeOut);
							}
						LevelManager.mSelf.m_GameState = LevelManager.GameState.Playing;
						Hide();		

					
						//also hide buttons hiding kinda thing
						ToggleButtons(false);
					}	
									
					break;
			case FadeState.FadeIn:
				
					if (IncrementAlpha (Mathf.Clamp(m_FadeSpeed * Time.deltaTime,0f,1f))) {
							m_FadeState = FadeState.None;
							if (OnFadeComplete != null) {
									OnFadeComplete (FadeState.FadeIn);
							}
						ToggleButtons(true);
					}				
				
					break;
			}
	}
	
	private void SetAlpha(float a)
	{
		for(int i=0;i<m_MeshRenderers.Length;i++)
		{
			Color color = m_MeshRenderers[i].material.color;
			color.a = a;
			m_MeshRenderers[i].material.color = color;
		}
	}
	
	private bool IncrementAlpha(float alphaToAdd)
	{
			// Unlike MeshFadeRecursive, a single renderer at its limit is enough to report
			// completion, and the limits are the fixed 0 and 1 with no per-renderer maximum.
			bool fadeComplete=false;
			for (int i=0; i<m_MeshRenderers.Length; i++) {
				
					Color color = m_MeshRenderers [i].material.color;

					color.a = Mathf.Clamp01 (color.a + alphaToAdd);

					//mark complete if we have reached limits
					if (alphaToAdd < 0f && color.a == 0f) {
							fadeComplete = true;
					} else if (alphaToAdd > 0f && color.a == 1f) {
							fadeComplete = true;
					}
					m_MeshRenderers [i].material.color = color;
			}
			return fadeComplete;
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
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void ToggleButtons(bool show)
	{
		m_PlayButton.gameObject.SetActive(show);
		m_ConfigButton.gameObject.SetActive(show);
	}
	
	public void Show()
	{
		gameObject.SetActive(true);		
		
		//buttons off until all screen is faded in
		ToggleButtons(false);
		m_PlayButton.SetMaterial(false);
		m_ConfigButton.SetMaterial(false);
		
		StartFadeIn(2.5f);
	}
}
