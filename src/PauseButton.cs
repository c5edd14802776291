/*
 * Owns the pause button and the global pause flag. Toggle sets mGamePaused, pauses or resumes boss
 * animations, opens or closes the inventory HUD and shows or hides the movement stick. Pausing is
 * triggered by a click, the Android Escape key, or the app being paused during play while no ad
 * banner is running. Update turns the icon into a pulsing add symbol while attribute points are
 * available. Initialize computes mBounds2D, the button's screen-space rectangle.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
	public static PauseButton mSelf;
	/// <summary>
	/// Static, so the flag outlives this object; OnDestroy resets it to false.
	/// </summary>
	public static bool mGamePaused = false;
	public static Bounds mBounds2D = new Bounds();

	public Clickable3DObject m_Clickable3DObject;

	public MeshRenderer m_ForeGround_Pause;
	public MeshRenderer m_ForeGround_Add;
	public AnimatePosition m_ScrollingCaption;
	Vector3 m_DefaultScale;

	bool m_IsFlashing = false;
	[HideInInspector]
	public bool m_NewAttributePointEarnedThisRound = false;

	float m_ScalePercentage = 1;
	float m_ScaleSpeed = 0.5f;

	void Awake ()
	{
		mSelf = this;
		m_Clickable3DObject.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler (m_Clickable3DObject_OnMouseUp);
		m_DefaultScale = m_ForeGround_Add.transform.localScale;
	}

	void OnEnable()
	{
		if (m_ForeGround_Add != null)
		{
			m_ForeGround_Add.gameObject.SetActive(false);
		}
	}

	void OnApplicationPause()
	{
		// Only pauses a game in the Playing state that is not already paused.
		if (!mGamePaused && LevelManager.mSelf != null && LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing) 
		{
			// The banner check passes when no banner manager exists or its state is Completed or
			// None.
			if ((AdBannerManager.mSelf == null) || (AdBannerManager.mSelf.CurrentBannerState == AdBannerManager.BannerState.Completed | AdBannerManager.mSelf.CurrentBannerState== AdBannerManager.BannerState.None))
			{
				Toggle(true);
			}
		}
	}

	void m_Clickable3DObject_OnMouseUp (object sender, int fingerID)
	{
		// A click only pauses; unpausing goes through Toggle(false) from elsewhere, such as
		// MissionMenu.Hide.
		if (!mGamePaused && LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing)
		{
			Toggle(true);
		}
	}
	void SetBounds()
	{
		// Padding is in screen pixels, because it is added after projection.
		float pad = 0.1F;
		
		Vector3 minPos = m_ForeGround_Pause.GetComponent<Renderer>().bounds.min;
		Vector3 maxPos = m_ForeGround_Pause.GetComponent<Renderer>().bounds.max;
		
		minPos.z = -1;
		maxPos.z = 1;
		
		minPos = Camera.main.WorldToScreenPoint(minPos);
		maxPos = Camera.main.WorldToScreenPoint(maxPos);
		
		// After projection, z is overwritten with -1 and 1, so a screen point with z 0 falls
		// within the bounds depth.
		minPos.z = -1;
		maxPos.z = 1;
		
		minPos.x -= pad;
		maxPos.x += pad;
		minPos.y -= pad;
		maxPos.y += pad;
		
		mBounds2D.SetMinMax(minPos, maxPos);
	}
	public void Initialize()
	{
		SetBounds ();
		m_ScrollingCaption.SetInitPosition ();
	}

	void Start ()
	{
		m_ScrollingCaption.gameObject.SetActive (false);	

	}
	public void Toggle(bool pause)
	{
		///// If the tutorial message is active, return

		if (TutorialMessage.mSelf != null && TutorialMessage.mSelf.m_DisablePause)
			return;

		PauseButton.mGamePaused = pause;

		// The first pause after a new attribute point opens the HUD on the STATS screen; clearing
		// the flag ends the caption flashing.
		if (pause && m_NewAttributePointEarnedThisRound) 
		{
			InventoryHUD_BG.mLastSelectedScreen = "STATS";
			m_NewAttributePointEarnedThisRound = false;
		}

		if (MissionSpawnManager.mSelf.m_BossManager != null) 
		{
			if (pause) 
				MissionSpawnManager.mSelf.m_BossManager.PauseAnimations ();
			else
				MissionSpawnManager.mSelf.m_BossManager.ResumeAnimations ();
						

		}

		if (pause) {
			InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.Gameplay);
		} else {
			InventoryHUD_BG.mSelf.AudioClip_CloseMenu();
			InventoryHUD_BG.mSelf.Toggle(false);
		}

		/// If playerShip is active
		if (PlayerShip.mSelf != null) 
		{
			// Thumbstick control hides the stick while paused and shows it on resume; other styles
			// hide an enabled stick in both cases.
			switch (PlayerShip.mControlStyle) 
			{
			case PlayerShip.ControlStyle.Thumbstick:

				if (PlayerShip.mSelf.m_MovementStick != null)
				{
					PlayerShip.mSelf.m_MovementStick.gameObject.SetActive(!pause);
				}
				
				break;
			default:
				
				if (PlayerShip.mSelf.m_MovementStick != null && PlayerShip.mSelf.m_MovementStick.enabled)
				{
					PlayerShip.mSelf.m_MovementStick.gameObject.SetActive(false);
				}
				break;
			}
		}
	}

	void Update () 
	{
		// GetKey is true every frame the key is held; the mGamePaused check stops repeated
		// toggles.
		if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape) && !mGamePaused)
		{
			mSelf.Toggle(true);
		}
		if (m_NewAttributePointEarnedThisRound) {
			if (!m_IsFlashing) {
				m_ForeGround_Add.gameObject.SetActive (true);
				m_ForeGround_Pause.gameObject.SetActive (false);
				m_IsFlashing = true;
				m_ScrollingCaption.gameObject.SetActive(true);

			}
			// Pulse: scale grows by 0.5 per second from 1 to 1.25, about half a second, then snaps
			// back to 1.
			if (m_ScalePercentage < 1.25f) {
				m_ScalePercentage += m_ScaleSpeed * Time.deltaTime;
			} else {
				m_ScalePercentage = 1;
			}
			m_ForeGround_Add.transform.localScale = m_DefaultScale * m_ScalePercentage;
		}
		else if (LevelManager.mPlayerInfo.m_AttributePoints>0) {
			if (!m_IsFlashing) {
				m_ForeGround_Add.gameObject.SetActive (true);
				m_ForeGround_Pause.gameObject.SetActive (false);
				m_IsFlashing = true;
				m_ScrollingCaption.gameObject.SetActive(false);

			}
				if (m_ScalePercentage < 1.25f) {
				m_ScalePercentage += m_ScaleSpeed * Time.deltaTime;
				} else {
					m_ScalePercentage = 1;
				}
			m_ForeGround_Add.transform.localScale = m_DefaultScale * m_ScalePercentage;
		} else {
			// With no points left, the original pause icon and default scale are restored once.
			if (m_IsFlashing) {
				m_ForeGround_Add.transform.localScale = m_DefaultScale;
				m_ForeGround_Add.gameObject.SetActive (false);
				m_ForeGround_Pause.gameObject.SetActive (true);
				m_IsFlashing = false;
				m_ScrollingCaption.gameObject.SetActive(false);
			}
		}
	}

	void OnDestroy()
	{
		mGamePaused = false;
	}
}
