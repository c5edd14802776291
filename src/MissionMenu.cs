/*
 * Runs the in-mission menu with Restart, Checkpoint and Exit buttons. Awake stores a static
 * self-reference, caches the star rows and button captions, and hooks each button's mouse-up.
 * Restart and Checkpoint share one sequence: fade out, end the game, show a scrolling notice, hide
 * the menu, then call the matching reload method by name after mCheckpointLoadDelay seconds, which
 * fades back in. Show greys out and disables buttons depending on which screen opened the menu.
 */
using UnityEngine;

public class MissionMenu : MonoBehaviour
{
	public Clickable3DObject m_Restart;
	public Clickable3DObject m_Checkpoint;
	public Clickable3DObject m_Exit;

	TextMesh m_Restart_Text;
	TextMesh m_Checkpoint_Text;
	TextMesh m_Exit_Text;

	public GameObject m_CenterBox;
	public TextMesh m_CenterBoxHeading;

	/// <summary>
	/// Seconds from a Restart or Checkpoint click to the reload. The scrolling notice lasts half of
	/// it, so 3 gives 1.5 seconds. MissionSummary also uses it for its replay delay.
	/// </summary>
	public static float mCheckpointLoadDelay = 3;
	MenuStarRow[] m_MenuStarRows;

	public static MissionMenu mSelf;

	void Awake()
	{



		mSelf = this;
		// Collected once here; Show calls Show on each of these rows.
		m_MenuStarRows = GetComponentsInChildren<MenuStarRow> ();

		m_Restart.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler (m_Restart_OnMouseUp);
		m_Checkpoint.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler (m_Checkpoint_OnMouseUp);
		m_Exit.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler (m_Exit_OnMouseUp);


		// Cached so Show can recolor each caption white when its button is usable or gray when it
		// is not.
		m_Restart_Text = m_Restart.GetComponentInChildren<TextMesh>();
		m_Checkpoint_Text = m_Checkpoint.GetComponentInChildren<TextMesh>();
		m_Exit_Text = m_Exit.GetComponentInChildren<TextMesh>();
	}

	/// <summary>
	/// Every button handler first ignores the click while the tutorial message object is active.
	/// </summary>
	void m_Exit_OnMouseUp (object sender, int fingerID)
	{
		///// If the tutorial message is active, return

		if (TutorialMessage.mSelf != null && TutorialMessage.mSelf.gameObject.active)
			return;

		LevelManager.ExitMission (false);
	}
	void m_Checkpoint_OnMouseUp (object sender, int fingerID)
	{
		///// If the tutorial message is active, return
		
		if (TutorialMessage.mSelf != null && TutorialMessage.mSelf.gameObject.active)
			return;

		// The screen fades out before the game ends, so the ship's detonation plays under the
		// fade.
		ScreenFade.mSelf.StartFadeOut (string.Empty, 0.4f, 2);

		EndGame ();

		ScrollingText scrollingText;
		if (ScrollingTextManager.GetAvailableScrollingText (out scrollingText)) {
			scrollingText.ShowScrolling ("LOADING CHECKPOINT", Vector3.zero, new Vector2 (0, 0), mCheckpointLoadDelay * 0.5f, ScrollingTextManager.MaterialColor.Red);
		}
		// Invoke looks the method up by its string name, so renaming LoadCheckpoint stops this
		// call from running without any compile error.
		Invoke ("LoadCheckpoint", mCheckpointLoadDelay);
		// Hide also unpauses the game through PauseButton.Toggle(false) when it is paused.
		Hide ();

	}
	void m_Restart_OnMouseUp (object sender, int fingerID)
	{
		///// If the tutorial message is active, return
		
		if (TutorialMessage.mSelf != null && TutorialMessage.mSelf.gameObject.active)
			return;

		ScreenFade.mSelf.StartFadeOut (string.Empty, 0.4f, 2);

		EndGame ();

		ScrollingText scrollingText;
		if (ScrollingTextManager.GetAvailableScrollingText (out scrollingText)) {
			scrollingText.ShowScrolling ("RESTARTING MISSION", Vector3.zero, new Vector2 (0, 0), mCheckpointLoadDelay * 0.5f, ScrollingTextManager.MaterialColor.Red);
		}
		Invoke ("RestartLevel", mCheckpointLoadDelay);
		Hide ();
	}

	/// <summary>
	/// Setting the state to Over before detonating the ship stops PauseButton from pausing the
	/// game, since it only pauses while the state is Playing.
	/// </summary>
	void EndGame()
	{
		LevelManager.mSelf.m_GameState = LevelManager.GameState.Over;
		PlayerShip.mSelf.m_SpriteBase.Detonate ();
	}
	void LoadCheckpoint()
	{
		LevelManager.mSelf.LoadCheckpoint ();
		ScreenFade.mSelf.StartFadeIn (0.65F);
	}
	void RestartLevel()
	{
		LevelManager.mSelf.ReStartLevel ();
		ScreenFade.mSelf.StartFadeIn (0.35F);
	}



	// Update is called once per frame
	void Update ()
	{
	}

	public void Hide()
	{
		gameObject.SetActive (false);

		// Unpausing through PauseButton closes the inventory HUD and restores the movement stick.
		if (PauseButton.mGamePaused) {
			PauseButton.mSelf.Toggle (false);
		}
	}
	public void Show()
	{
		// Heading shows the description of the mission currently spawned.
		m_CenterBoxHeading.text  = MissionMap.GetDescriptionForMission (MissionSpawnManager.mCurrentMission);
		m_CenterBox.gameObject.SetActive(true);

		// Opened from Gameplay, all buttons are usable, but Checkpoint only when at least one
		// checkpoint is recorded. From any other source Restart and Checkpoint are greyed out.
		// From MissionMap, Exit is greyed out too, the center box is hidden and no star rows are
		// shown.
		switch (InventoryHUD_BG.mSelf.m_MenuSource) {
		case InventoryHUD_BG.MenuSource.Gameplay:

			m_Restart.enabled = true;
			m_Exit.enabled = true;
			m_Restart.SetMaterial (false);
			m_Checkpoint.SetMaterial (false);
			m_Exit.SetMaterial (false);
			m_Restart_Text.GetComponent<Renderer> ().material.color = Color.white;
			m_Checkpoint_Text.GetComponent<Renderer> ().material.color = Color.white;
			m_Exit_Text.GetComponent<Renderer> ().material.color = Color.white;
			if (LevelManager.mSelf.m_CheckPoints.Count > 0) {
				m_Checkpoint.enabled = true;
			} else {
				// SetMaterial(true), gray text and disabled together form the greyed-out state
				// used throughout Show.
				m_Checkpoint.SetMaterial (true);
				m_Checkpoint_Text.GetComponent<Renderer> ().material.color = Color.gray;
				m_Checkpoint.enabled = false;
			}

			foreach (MenuStarRow menuStarRow in m_MenuStarRows) {
				menuStarRow.Show ();
			}

			break;
		default:
			m_Restart.SetMaterial (true);
			m_Restart_Text.GetComponent<Renderer> ().material.color = Color.gray;
			m_Restart.enabled = false;
			m_Checkpoint.SetMaterial (true);
			m_Checkpoint_Text.GetComponent<Renderer> ().material.color = Color.gray;
			m_Checkpoint.enabled = false;

			switch (InventoryHUD_BG.mSelf.m_MenuSource) {
			case InventoryHUD_BG.MenuSource.MissionMap:
				m_Exit.SetMaterial (true);
				m_Exit_Text.GetComponent<Renderer> ().material.color = Color.gray;
				m_Exit.enabled = false;
				m_CenterBox.gameObject.SetActive(false);
				break;
			default:
				foreach (MenuStarRow menuStarRow in m_MenuStarRows) {
					menuStarRow.Show ();
				}
				break;
			}
			break;
		}
	}


}
