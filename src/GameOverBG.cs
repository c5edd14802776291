/*
 * Runs the game-over panel: it fades its mesh renderers' alpha each frame and offers restart,
 * load-checkpoint and exit buttons. Start registers the singleton and button handlers, and the
 * first Update in which all buttons are assigned hides the panel. Show resets button looks, greys
 * out the checkpoint button when LevelManager has no checkpoints, and starts a fade-in whose
 * completion reveals the buttons. Handlers act only while no fade runs; restart and checkpoint
 * start a screen fade, show a scrolling message, and run the level action after
 * MissionMenu.mCheckpointLoadDelay.
 */
using UnityEngine;
using System;

public class GameOverBG : MonoBehaviour
{
	#region STATE ENUM
	public enum FadeState {
		None,
		FadeIn,
		FadeOut
	}
	#endregion
	
	#region EVENT HANDLERS
	/// <summary>
	/// Raised with the direction of the fade that just finished.
	/// </summary>
	public delegate void OnFadeComplete_EventHandler(FadeState fadeState);
	public event OnFadeComplete_EventHandler OnFadeComplete;
	#endregion

	#region REFERENCES
	public static GameOverBG mSelf = null;

	public Clickable3DObject m_RestartButton = null;
	public Clickable3DObject m_CheckpointButton = null;
	public Clickable3DObject m_ExitButton = null;

	bool m_Initialized = false;
	
	TextMesh m_Checkpoint_Text = null;

	FadeState m_FadeState = FadeState.None;
	/// <summary>
	/// Alpha change per second; Update multiplies it by deltaTime and clamps each step to 0..1.
	/// </summary>
	float m_FadeSpeed = 5;

	MeshRenderer[] m_MeshRenderers = null;
	#endregion

	#region STANDARD METHODS
	void Awake()
	{
		m_Checkpoint_Text = m_CheckpointButton.GetComponentInChildren<TextMesh>();

		m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();
	}

	// Use this for initialization
	void Start()
	{
		mSelf = this;

		//listen for button presses
		m_RestartButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_RestartButton_OnMouseUp);
		m_CheckpointButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_CheckpointButton_OnMouseUp);
		m_ExitButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ExitButton_OnMouseUp);
	}

	void m_ExitButton_OnMouseUp(System.Object sender, int fingerID)
	{
		// Clicks during a fade are ignored.
		if(m_FadeState == FadeState.None)
		{
			LevelManager.ExitMission(false);
		}
	}

	void m_CheckpointButton_OnMouseUp(System.Object sender, int fingerID)
	{
		if(m_FadeState == FadeState.None)
		{
			ScreenFade.mSelf.StartFadeOut(string.Empty, 0.4f, 2.0f);

			ScrollingText scrollingText;

			if(ScrollingTextManager.GetAvailableScrollingText(out scrollingText))
			{
				scrollingText.ShowScrolling("LOADING CHECKPOINT", default(Vector3), new Vector2(0, 0), MissionMenu.mCheckpointLoadDelay, ScrollingTextManager.MaterialColor.Red);
			}

			// Invoke looks the method up by name, so renaming LoadCheckpoint silently breaks this
			// delayed call.
			Invoke("LoadCheckpoint", MissionMenu.mCheckpointLoadDelay);

			Hide();
		}
	}

	void m_RestartButton_OnMouseUp(System.Object sender, int fingerID)
	{
		if(m_FadeState == FadeState.None)
		{
			ScreenFade.mSelf.StartFadeOut(string.Empty, 0.4f, 2.0f);

			ScrollingText scrollingText;

			if(ScrollingTextManager.GetAvailableScrollingText(out scrollingText))
			{
				scrollingText.ShowScrolling("RESTARTING MISSION", default(Vector3), new Vector2(0, 0), MissionMenu.mCheckpointLoadDelay, ScrollingTextManager.MaterialColor.Red);
			}

			Invoke("RestartLevel", MissionMenu.mCheckpointLoadDelay);

			Hide();
		}
	}

	void LoadCheckpoint()
	{
		LevelManager.mSelf.LoadCheckpoint();
		
		ScreenFade.mSelf.StartFadeIn(0.65f);
	}

	void RestartLevel()
	{
		LevelManager.mSelf.ReStartLevel();
		
		ScreenFade.mSelf.StartFadeIn(0.35f);
	}

	// Update is called once per frame
	void Update()
	{
		//hide once all buttons are assigned
		if(m_Initialized == false &&
			m_RestartButton != null && m_CheckpointButton != null && m_ExitButton != null)
		{
			m_Initialized = true;

			//hide
			Hide();
		}

		switch(m_FadeState)
		{
			case FadeState.FadeOut:
				
				// A negative step lowers the alpha.
				if(IncrementAlpha(-Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0, 1)))
				{
					m_FadeState = FadeState.None;
					
					if(OnFadeComplete != null)
					{
						OnFadeComplete(FadeState.FadeOut);
					}
					
					ToggleButtons(false);
				}
				
			break;
			
			case FadeState.FadeIn:
				
				if(IncrementAlpha(Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0, 1)))
				{
					m_FadeState = FadeState.None;
					
					if(OnFadeComplete != null)
					{
						OnFadeComplete(FadeState.FadeIn);
					}
					
					ToggleButtons(true);
				}
				
			break;
		}
	}
	#endregion
	
	#region UTILITY METHODS
	void SetAlpha(float a)
	{
		for (int i = 0; i < m_MeshRenderers.Length; i++)
		{
			// Reading .material gives each renderer its own material instance, so fading one panel
			// does not change shared materials.
			Color c = m_MeshRenderers[i].material.color;
			c.a = a;
			
			m_MeshRenderers[i].material.color = c;
		}
	}
	
	/// <summary>
	/// Adds alphaToAdd to every renderer's alpha, clamped to 0..1, and reports completion if any
	/// renderer reaches the bound in the step's direction; for example alpha 0.95 plus 0.1 clamps
	/// to 1 and returns true.
	/// </summary>
	bool IncrementAlpha(float alphaToAdd)
	{
		bool isComplete = false;

		for (int i = 0; i < m_MeshRenderers.Length; i++)
		{
			Color c = m_MeshRenderers[i].material.color;
			c.a = Mathf.Clamp01(c.a + alphaToAdd);

			if(((alphaToAdd < 0) && (c.a == 0)) || ((alphaToAdd > 0) && (c.a == 1)))
			{
				isComplete = true;
			}

			m_MeshRenderers[i].material.color = c;
		}

		return isComplete;
	}

	public void StartFadeIn(float speed)
	{
		// Resets to fully transparent so the fade always starts from zero.
		SetAlpha(0);

		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeIn;
	}
	
	public void StartFadeOut(float speed)
	{
		SetAlpha(1.0f);

		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeOut;
	}

	public void Hide()
	{
		// Deactivating the object stops Update, so any running fade halts.
		gameObject.SetActive(false);
		
		//again glitches if paused & press retry/restart
		if(PauseButton.mGamePaused == true)
		{
			PauseButton.mSelf.Toggle(false);
		}
	}

	public void ToggleButtons(bool show)
	{
		m_RestartButton.gameObject.SetActive(show);
		m_CheckpointButton.gameObject.SetActive(show);
		m_ExitButton.gameObject.SetActive(show);


		if(show == true)
		{
			// With no checkpoints, the button stays visible but its component is disabled.
			if(LevelManager.mSelf.m_CheckPoints.Count > 0)
			{
				m_CheckpointButton.enabled = true;
			}
			else
			{
				m_CheckpointButton.enabled = false;
			}
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		// Buttons stay hidden until the fade-in completes, when Update calls ToggleButtons(true).
		ToggleButtons(false);

		m_RestartButton.SetMaterial(false);
		m_CheckpointButton.SetMaterial(false);
		m_Checkpoint_Text.GetComponent<Renderer>().material.color = Color.white;
		m_ExitButton.SetMaterial(false);

		if(LevelManager.mSelf.m_CheckPoints.Count > 0)
		{
			m_CheckpointButton.enabled = true;
		}
		else
		{
			m_CheckpointButton.SetMaterial(true);
			
			m_Checkpoint_Text.GetComponent<Renderer>().material.color = Color.gray;
			
			m_CheckpointButton.enabled = false;
		}

		// At speed 1, alpha rises by deltaTime each frame, so the panel is opaque after about one
		// second.
		StartFadeIn(1.0f);
	}
	#endregion
}
