/*
 * Drives the in-game 3D text HUD: gold, lives, time, kills and score captions, a boss health bar,
 * a short damage flash and a row of weapon buttons. The single instance stores itself in the
 * static mSelf during Awake, and every static setter and floating-text helper writes through that
 * reference, so none of them may run before Awake. Awake creates the weapon buttons and caches
 * transforms and renderers. Start then moves the placeholder into the bottom-right screen corner,
 * publishes its bounds to WeaponButton and places the boss bar above it, so InitButtons must come
 * before InitBossHealthBar. Update refreshes the time text and boss bar every frame and turns the
 * damage overlay off once its duration has passed.
 */
using UnityEngine;

public class PlayerHUD3D : MonoBehaviour 
{
	public TextMesh m_Gold;
	public TextMesh m_Lives;	
	public TextMesh m_ArmorCaption;
	public TextMesh m_ShieldCaption;
	public TextMesh m_GunnerCaption;
	public TextMesh m_TimeValue;
	public TextMesh m_KillsValue;
	public TextMesh m_ScoreValue;
	/// <summary>
	/// Cached in Awake so ShowScoreIncrease can anchor its floating text at the score caption's
	/// bounds without a component lookup on each call.
	/// </summary>
	private MeshRenderer m_MeshRenderer_ScoreValue;
	private MeshRenderer m_MeshRenderer_GoldValue;
	[HideInInspector]
	public MeshRenderer m_MeshRenderer_GunnerCaption;
	/// <summary>
	/// Filled in Awake. PlayerShieldMeter3D reads the armor caption's y to place the shield row,
	/// and moves the shield caption itself.
	/// </summary>
	[HideInInspector]
	public Transform m_ArmorCaptionTransform;
	[HideInInspector]
	public Transform m_ShieldCaptionTransform;
	[HideInInspector]
	public Transform m_GunnerCaptionTransform;
	public MeshRenderer m_WeaponButtonPlaceholder;
	public WeaponButton m_WeaponButtonPrefab;
	private WeaponButton[] m_WeaponButtons;	
	public GameObject m_BossHealthMeterParent;
	public MeshRenderer m_BossHealthMeter;
	public Transform m_BossHealthMeterTransform;
	/// <summary>
	/// Full-health scale captured in Awake. UpdateBossHealth multiplies only its x by the boss
	/// health fraction, so a fraction of 0.25 gives a bar a quarter as wide.
	/// </summary>
	private Vector3 m_BossHealthMeter_OriginalScale;
	public MeshRenderer m_DamageOverlay;
	/// <summary>
	/// Seconds the overlay stays on after ShowDamage, measured against Time.time in Update.
	/// </summary>
	private float m_DamageOverlayDuration = 0.05f;
	public AnimateVisibility m_NoExperienceSymbol;
	public Clickable3DObject m_BuyAdvRanksButton;
	
	/// <summary>
	/// Time.time at the most recent ShowDamage call.
	/// </summary>
	private float m_DamageOverlayEnabled;
	/// <summary>
	/// Static counters that cycle 0, 1, 2 to pick the right, centre or left drift of successive
	/// floating texts. Score and gold each keep their own cycle.
	/// </summary>
	private static int mScoreDirectionSwitch;
	private static int mGoldDirectionSwitch;
	
	public static PlayerHUD3D mSelf = null;
	
	void Awake()
	{
		mSelf = this;
		
		//Initializer sets the text to zero, that will be quick and concise
		m_Gold.text = "$0";
		m_Lives.text = "x 2";
		m_TimeValue.text = "00:00";
		m_KillsValue.text = "-";
		m_ScoreValue.text = "0";
		
		// Armor, shield and gunner captions start hidden.
		m_ArmorCaption.GetComponent<Renderer>().enabled = false;
		m_ShieldCaption.GetComponent<Renderer>().enabled = false;
		m_GunnerCaption.GetComponent<Renderer>().enabled = false;
		
		m_BossHealthMeterTransform = m_BossHealthMeter.transform;
		m_BossHealthMeter_OriginalScale = m_BossHealthMeterTransform.localScale;
		
		// Tapping the add-ins button opens the inventory on its "ADD-INS" menu.
		m_BuyAdvRanksButton.OnMouseUp += m_BuyAdvRanksButton_OnMouseUp;
		m_ArmorCaptionTransform = m_ArmorCaption.transform;
		m_ShieldCaptionTransform = m_ShieldCaption.transform;
		m_GunnerCaptionTransform = m_GunnerCaption.transform;
		
		m_MeshRenderer_ScoreValue = m_ScoreValue.GetComponent<MeshRenderer>();	
		m_MeshRenderer_GoldValue = m_Gold.GetComponent<MeshRenderer>();
		m_MeshRenderer_GunnerCaption = m_GunnerCaption.GetComponent<MeshRenderer>();
	
		// The boss bar starts hidden, and UpdateBossHealth only scales it while its meter object
		// is active.
		ToggleBossHealthMeter(false);
	
		// Buttons are created here, inactive, so that Start's InitButtons can set their materials
		// and positions.
		CreateButtons();
	}
	
	void m_BuyAdvRanksButton_OnMouseUp (object sender, int fingerID)
	{
		// Ignored while paused. During play the inventory opens in gameplay mode; in any other
		// state it opens in pregame mode and MissionControlBG is hidden.
		if(!PauseButton.mGamePaused)
		{
			if(LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing)
			{
				InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.Gameplay);
				InventoryHUD_BG.mSelf.ToggleMenuForCaption("ADD-INS");
			}
			else
			{
				InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.Pregame);
				InventoryHUD_BG.mSelf.ToggleMenuForCaption("ADD-INS");
				MissionControlBG.mSelf.Hide();
			}
		}
	}
	
	void Start()
	{
		m_DamageOverlay.enabled = false;
		
		// Must run before InitBossHealthBar, which reads the WeaponButton.mPlaceHolderBounds set
		// here.
		InitButtons();
		
		ToggleNoExpSymbol(PlayerExperienceMeter3D.IsExperienceDisabled());
				
		InitBossHealthBar();
	}
	
	void CreateButtons()
	{
		// Creates one button for each WeaponType value below LENGTH. Each is instantiated from the
		// prefab, given its type, initialized and left inactive.
		WeaponButton.CreateArray();
		m_WeaponButtons = new WeaponButton[(int)WeaponButton.WeaponType.LENGTH];
		
		for(int i = 0; i < m_WeaponButtons.Length; i++)
		{			
			m_WeaponButtons[i] = (WeaponButton)Instantiate(m_WeaponButtonPrefab);
			m_WeaponButtons[i].SetType((WeaponButton.WeaponType)i);
			m_WeaponButtons[i].Initialize();
			m_WeaponButtons[i].gameObject.SetActive(false);
		}
		
	}
	
	void InitBossHealthBar()
	{
		Vector3 newPos = m_BossHealthMeterParent.transform.position;
		// Moves the boss bar parent to 0.3 units above the top of the weapon placeholder bounds,
		// keeping its x and z.
		newPos.y = WeaponButton.mPlaceHolderBounds.max.y + 0.3f;
		m_BossHealthMeterParent.transform.position = newPos;
	}
	
	void InitButtons()
	{
		Vector3 placeHolderPos = m_WeaponButtonPlaceholder.transform.position;
		// Insets the placeholder from the bottom-right screen corner by 65% of its own size. For
		// example, a width of 2 puts its pivot 1.3 units left of the right edge.
		placeHolderPos.x = CameraHelper.mScreenBounds3D.m_Right - m_WeaponButtonPlaceholder.bounds.size.x * 0.65f;
		placeHolderPos.y = CameraHelper.mScreenBounds3D.m_Bottom + m_WeaponButtonPlaceholder.bounds.size.y * 0.65f;
		m_WeaponButtonPlaceholder.transform.position = placeHolderPos;
		
		// The bounds are read after the move so that WeaponButton and InitBossHealthBar see the
		// final position. The placeholder itself is then hidden.
		WeaponButton.mPlaceHolderBounds = m_WeaponButtonPlaceholder.bounds;
		m_WeaponButtonPlaceholder.gameObject.SetActive(false);
		
		for(int i = 0; i < m_WeaponButtons.Length; i++)
		{
			m_WeaponButtons[i].UpdateMaterialForType();
		}
		
		// Runs after every button has its type material.
		WeaponButton.AssignPositions();
	}
	
	void Update()
	{
		UpdateBossHealth();
		
		SetTimeText();

		//undo damage overlay after a time has passed since it was shown
		if(mSelf.m_DamageOverlay.enabled
			&& m_DamageOverlayEnabled + m_DamageOverlayDuration < Time.time)
		{
			mSelf.m_DamageOverlay.enabled = false;
		}		
	}
	
	public static void ShowDamage()
	{
		// Each call restarts the timer, so repeated hits keep the overlay lit.
		mSelf.m_DamageOverlayEnabled = Time.time;
		mSelf.m_DamageOverlay.enabled = true;
	}
	
	public static void IncrementGold(int gold)
	{
		// Gold is added to the player info and to the gold-earned leaderboard stat before any
		// visuals are shown.
		LevelManager.mPlayerInfo.IncrementGold(gold);
		SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.goldEarned, gold);
		
		ScrollingText sc;
		// The popup appears only if the pool has a free scrolling text; the gold still counts
		// without it. The text starts at the ship's position shifted by -1 in z.
		if(ScrollingTextManager.GetAvailableScrollingText(out sc))
		{
			Vector3 cenPos = PlayerShip.mSelf.m_Transform.position;
			cenPos.z -= 1;
			sc.ShowScrolling(gold.ToString(), cenPos, new Vector2(0.0f, 0.01f), 0.5f, ScrollingTextManager.MaterialColor.Yellow);
		}
		
		//only after sc created to make sure proper order in stack
		UpdateGoldCaption();
	}
	
	public static void UpdateGoldCaption()
	{
		// "C0" is a currency format with no decimals in the current culture; 1500 shows as
		// "$1,500" under en-US.
		mSelf.m_Gold.text =  LevelManager.mPlayerInfo.m_Gold.ToString("C0");
	}
	
	public static void IncrementLives(int lives)
	{
		LevelManager.mPlayerInfo.m_Lives += lives;
		
		SetLivesText();
	}
	
	public static void SetLivesText()
	{
		// Shows one less than m_Lives, never below zero. m_Lives 3 shows "x 2", and 1 or 0 shows
		// "x 0".
		if(LevelManager.mPlayerInfo.m_Lives > 0)
		{
			mSelf.m_Lives.text = "x " + (LevelManager.mPlayerInfo.m_Lives - 1).ToString();
		}
		else
		{
			mSelf.m_Lives.text = "x " + 0.ToString();
		}
		
	}
	
	public static void SetTimeText()
	{
		mSelf.m_TimeValue.text = LevelManager.mSceneInfo.MissionTimeFormatted;
	}	

	public static void SetKillsText()
	{
		mSelf.m_KillsValue.text = LevelManager.mSceneInfo.PartialKillPercentage;
	}	
	
	public static void SetScoreText()
	{
		// "N0" adds group separators, so 12345 shows as "12,345".
		mSelf.m_ScoreValue.text = LevelManager.mSceneInfo.m_Score.ToString("N0");
	}	
	
	public static void ShowScoreIncrease(int points)
	{
		ScrollingText sc;
		if(ScrollingTextManager.GetAvailableScrollingText(out sc))
		{
			float dir = 0.0f;
			// Calls that get a text take dir 1, then 0, then -1, then repeat. dir shifts the start
			// by ±0.1 in x and scales the x of both motion vectors. For example, the third popup
			// starts 0.1 left of and 0.15 below the score caption's centre.
			switch(mScoreDirectionSwitch)
			{
				case 0:
					dir = 1;
					mScoreDirectionSwitch++;
					break;
				case 1:
					dir = 0;
					mScoreDirectionSwitch++;
					break;
				default:
					dir = -1;
					mScoreDirectionSwitch = 0;
					break;
			}
			
			sc.ShowScrolling("+" + points.ToString(), mSelf.m_MeshRenderer_ScoreValue.bounds.center + new Vector3(dir * 0.1f, -0.15f, 0.0f), new Vector2(dir * 0.0015f, -0.01f), 0.5f, ScrollingTextManager.MaterialColor.White, new Vector2(dir * 0.005f, -0.01f));
		}
	}
	
	public static void ShowGoldDecrease(int gold)
	{
		ScrollingText sc;
		if(ScrollingTextManager.GetAvailableScrollingText(out sc))
		{
			float dir = 0.0f;
			// Uses the same three-step cycle with its own counter, anchored at the gold caption
			// and drawn in yellow with a minus sign.
			switch(mGoldDirectionSwitch)
			{
				case 0:
					dir = 1;
					mGoldDirectionSwitch++;
					break;
				case 1:
					dir = 0;
					mGoldDirectionSwitch++;
					break;
				default:
					dir = -1;
					mGoldDirectionSwitch = 0;
					break;
			}
			
			sc.ShowScrolling("-" + gold.ToString(), mSelf.m_MeshRenderer_GoldValue.bounds.center + new Vector3(dir * 0.1f, -0.15f, 0.0f), new Vector2(dir * 0.0015f, -0.01f), 0.5f, ScrollingTextManager.MaterialColor.Yellow, new Vector2(dir * 0.005f, -0.01f));
		}
	}
	
	public void ToggleBossHealthMeter(bool show)
	{
		// Shows or hides the whole boss bar by setting its parent active or inactive.
		m_BossHealthMeterParent.SetActive(show);
	}
	
	public void ToggleNoExpSymbol(bool show)
	{
		m_NoExperienceSymbol.gameObject.SetActive(show);
	}
	
	void UpdateBossHealth()
	{
		// Acts only while the meter is active and a boss manager exists. A health fraction at or
		// below zero hides the bar; otherwise the bar's width scales with it, so 0.5 halves the
		// original x scale.
		if(m_BossHealthMeter.gameObject.active
			&& MissionSpawnManager.mSelf.m_BossManager != null)
		{
			if(MissionSpawnManager.mSelf.m_BossManager.TotalCurrentBossHealthPercentage <= 0.0f)
			{
				ToggleBossHealthMeter(false);
			}
			else
			{
				Vector3 newScale = m_BossHealthMeter_OriginalScale;
				newScale.x *= MissionSpawnManager.mSelf.m_BossManager.TotalCurrentBossHealthPercentage;
				m_BossHealthMeterTransform.localScale = newScale;
			}
		}		
	}	
}
