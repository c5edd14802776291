using UnityEngine;

/// <summary>
/// The player's ship: moves by the control style the player chose, carries health, armor, shield
/// and gunners, collects pickups, and when it is destroyed costs a life or ends the mission.
/// </summary>
[RequireComponent(typeof(SpriteBase))]
public class PlayerShip : MonoBehaviour
{
	public enum ControlStyle
	{
		Touch,
		Swipe,
		Thumbstick,
		Accelerometer
	}
	
	public static PlayerShip mSelf;
	
	/// <summary>
	/// Kept in PlayerPrefs ("ControlStyle", "MoveSpeed") by SetControlStyle and SetMoveSpeed.
	/// </summary>
	public static ControlStyle mControlStyle = ControlStyle.Touch;
	public static float mUserSetMoveSpeed = 5.5f;
	
	/// <summary>
	/// Touch keeps the ship this far to the right of the finger so the finger does not hide it.
	/// </summary>
	public Vector3 m_TouchOffset = new Vector3(1.0f, 0.0f, 0.0f);
	/// <summary>
	/// Seconds between losing a life and the ship coming back.
	/// </summary>
	public float m_RespawnDelay = 2.0f;
	public int m_HealthPickupAmount = 30;
	public int m_GoldBarAmount = 10;
	public int m_GreenCrystalExperience = 10;
	
	public Thumbstick3D m_MovementStick;
	public Transform m_Shield;
	public AudioClip m_AudioClip_ShieldDisable;
	
	[HideInInspector]
	public SpriteBase m_SpriteBase;
	[HideInInspector]
	public Transform m_Transform;
	[HideInInspector]
	public ForceField m_ShieldComponent;
	[HideInInspector]
	public bool m_IsAlive;
	[HideInInspector]
	public float m_IgnoreInputUntil;
	
	[HideInInspector]
	public int m_Armor;
	[HideInInspector]
	public float m_ShieldTimeout;
	[HideInInspector]
	public float m_ShieldStartTime;
	[HideInInspector]
	public float m_ShieldFadeOutStarted;
	[HideInInspector]
	public float m_GunnerTimeout;
	[HideInInspector]
	public float m_GunnerStartTime;
	
	// Set by LevelManager.UpdateWeaponMods from the equipped items.
	[HideInInspector]
	public float m_RegenerationRate;
	[HideInInspector]
	public float m_GravitationalPull;
	[HideInInspector]
	public float m_ResistanceBoost;
	[HideInInspector]
	public float m_AptitudeBoost;
	[HideInInspector]
	public float m_ShieldBoost;
	[HideInInspector]
	public float m_FortuneBoost;
	[HideInInspector]
	public int m_DamageBoost;
	[HideInInspector]
	public float m_TurretBoost;
	
	/// <summary>
	/// Seconds the shield keeps flickering after it ran out, before it goes.
	/// </summary>
	private float m_ShieldFadeDuration = 1.0f;
	private Vector3 m_StartPosition;
	private Quaternion m_DefaultRotation;
	private float m_RespawnTime;
	private float m_Regenerated;
	private int m_LastHealth = -1;
	private bool m_Pressed;
	private Vector3 m_SwipeStartPointer;
	private Vector3 m_SwipeStartShip;
	
	void Awake()
	{
		mSelf = this;
		m_Transform = transform;
		m_SpriteBase = GetComponent<SpriteBase>();
		m_StartPosition = m_Transform.position;
		m_DefaultRotation = m_Transform.localRotation;
		
		if(m_Shield != null)
		{
			m_ShieldComponent = m_Shield.GetComponent<ForceField>();
			m_Shield.gameObject.SetActive(false);
		}
		
		m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
		m_SpriteBase.OnSpriteDetonate += new SpriteBase.OnSpriteDetonate_EventHandler(m_SpriteBase_OnSpriteDetonate);
		
		LoadControlSettings();
	}
	
	void Start()
	{
		ToggleGunners(false);
		if(m_MovementStick != null)
		{
			m_MovementStick.gameObject.SetActive(mControlStyle == ControlStyle.Thumbstick);
		}
	}
	
	void OnDestroy()
	{
		if(mSelf == this)
		{
			mSelf = null;
		}
	}
	
	#region Control settings
	public static void LoadControlSettings()
	{
		mControlStyle = (ControlStyle)PlayerPrefs.GetInt("ControlStyle", (int)ControlStyle.Touch);
		mUserSetMoveSpeed = PlayerPrefs.GetFloat("MoveSpeed", ControlType.mDefaultMoveSpeed);
	}
	
	public static void SetControlStyle(ControlStyle style)
	{
		mControlStyle = style;
		PlayerPrefs.SetInt("ControlStyle", (int)style);
		PlayerPrefs.Save();
	}
	
	public static void SetMoveSpeed(float speed)
	{
		mUserSetMoveSpeed = speed;
		PlayerPrefs.SetFloat("MoveSpeed", speed);
		PlayerPrefs.Save();
	}
	#endregion
	
	#region Health, armor, shield, gunners
	/// <summary>
	/// Armor blocks bought with attribute points, each worth PlayerArmorMeter3D.mArmorPerBlock.
	/// </summary>
	public int CombinedMaxArmor
	{
		get { return (AttributeLine.DefaultItems(AttributeLine.AttributeType.Armor) + LevelManager.mPlayerInfo.m_AdditionalArmorBlocks) * PlayerArmorMeter3D.mArmorPerBlock; }
	}
	
	public float ShieldTotalTimeout
	{
		get { return m_ShieldTimeout + m_ShieldBoost; }
	}
	
	public float GunnerTotalTimeout
	{
		get { return m_GunnerTimeout + m_TurretBoost; }
	}
	
	/// <summary>
	/// Refills armor and health to the maxima the player's upgrades give, and works out the shield
	/// and gunner durations from them.
	/// </summary>
	public void LoadArmorAndHealth()
	{
		m_Armor = CombinedMaxArmor;
		
		m_SpriteBase.m_MaxHealth = (AttributeLine.DefaultItems(AttributeLine.AttributeType.Health) + LevelManager.mPlayerInfo.m_AdditionalHealthBlocks) * PlayerHealthMeter3D.mHealthPerBlock;
		m_SpriteBase.m_Health = m_SpriteBase.m_MaxHealth;
		
		m_ShieldTimeout = (AttributeLine.DefaultItems(AttributeLine.AttributeType.Shields) + LevelManager.mPlayerInfo.m_AdditionalShieldDuration) * PlayerShieldMeter3D.mShieldDurationPerBlock;
		m_GunnerTimeout = (AttributeLine.DefaultItems(AttributeLine.AttributeType.Gunners) + LevelManager.mPlayerInfo.m_AdditionalGunnerDuration) * PlayerGunnerMeter3D.mGunnerDurationPerBlock;
	}
	
	/// <summary>
	/// Called by the ship's SpriteBase for every hit: resistance lowers the damage, armor takes what
	/// it can, and the rest is returned for health. The whole hit counts as mission damage.
	/// </summary>
	public int AbsorbDamage(int damage)
	{
		damage = Mathf.Max(0, (int)(damage * (1f - Mathf.Clamp01(m_ResistanceBoost))));
		
		LevelManager.mSceneInfo.m_MissionTotalDamage += damage;
		if(damage > 0 && PlayerHUD3D.mSelf != null)
		{
			PlayerHUD3D.ShowDamage();
		}
		
		int absorbed = Mathf.Min(m_Armor, damage);
		m_Armor -= absorbed;
		return damage - absorbed;
	}
	
	/// <summary>
	/// Raises the shield of the given type as if it had been raised at startTime (scene time), so a
	/// start in the past leaves only the rest of ShieldTotalTimeout.
	/// </summary>
	public void EnableShield(float startTime, ForceField.ShieldType type)
	{
		m_ShieldStartTime = startTime;
		m_ShieldFadeOutStarted = 0;
		m_Shield.gameObject.SetActive(true);
		m_ShieldComponent.Initialize(type);
	}
	
	public void DisableShield()
	{
		m_ShieldStartTime = 0;
		m_ShieldFadeOutStarted = 0;
		if(m_Shield != null)
		{
			m_Shield.gameObject.SetActive(false);
		}
	}
	
	public void PlayAudio_ShieldDisable()
	{
		if(m_AudioClip_ShieldDisable != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_AudioClip_ShieldDisable, m_Transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}
	
	/// <summary>
	/// Brings out the gunners for GunnerTotalTimeout seconds of scene time.
	/// </summary>
	public void EnableGunners()
	{
		m_GunnerStartTime = LevelManager.mSceneInfo.m_Time;
		ToggleGunners(true);
	}
	
	void ToggleGunners(bool show)
	{
		for(int i = 0; i < PlayerShipGunner.mPlayerShipGunners.Length; i++)
		{
			if(PlayerShipGunner.mPlayerShipGunners[i] != null)
			{
				PlayerShipGunner.mPlayerShipGunners[i].gameObject.SetActive(show);
			}
		}
	}
	#endregion
	
	#region Weapons
	public UniversalProjectile[] m_UniversalProjectiles_Cannon
	{
		get { return GetUniversalProjectiles(UniversalProjectile.ProjectileType.Cannon); }
	}
	
	public UniversalProjectile[] m_UniversalProjectiles_Gunner
	{
		get { return GetUniversalProjectiles(UniversalProjectile.ProjectileType.Gunner); }
	}
	
	public UniversalProjectile[] m_UniversalProjectiles_Missile
	{
		get { return GetUniversalProjectiles(UniversalProjectile.ProjectileType.Missile); }
	}
	
	/// <summary>
	/// The pooled projectiles of every weapon mount that fire as the given type.
	/// </summary>
	UniversalProjectile[] GetUniversalProjectiles(UniversalProjectile.ProjectileType type)
	{
		System.Collections.Generic.List<UniversalProjectile> projectiles = new System.Collections.Generic.List<UniversalProjectile>();
		for(int i = 0; i < WeaponMount.mWeaponMounts.Length; i++)
		{
			if(WeaponMount.mWeaponMounts[i] != null && WeaponMount.mWeaponMounts[i].m_ProjectileManager != null && WeaponMount.mWeaponMounts[i].m_ProjectileManager.m_Projectiles != null)
			{
				foreach(Projectile projectile in WeaponMount.mWeaponMounts[i].m_ProjectileManager.m_Projectiles)
				{
					UniversalProjectile universal = projectile.GetComponent<UniversalProjectile>();
					if(universal != null && universal.m_ProjectileType == type)
					{
						projectiles.Add(universal);
					}
				}
			}
		}
		return projectiles.ToArray();
	}
	
	/// <summary>
	/// Weapons fire while the screen is touched, and always with tilt control.
	/// </summary>
	public bool IsFiring
	{
		get
		{
			return m_IsAlive && !PauseButton.mGamePaused && IsInPlay && LevelManager.mSceneInfo.m_Time >= m_IgnoreInputUntil
				&& (mControlStyle == ControlStyle.Accelerometer || Input.touchCount > 0 || Input.GetMouseButton(0));
		}
	}
	
	/// <summary>
	/// The ship answers the controls only while the mission is played (prototype levels always).
	/// </summary>
	bool IsInPlay
	{
		get { return LevelManager.mSelf != null && (LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing || LevelManager.mSelf.m_IsPrototypeLevel); }
	}
	
	public void ResetRotation()
	{
		m_Transform.localRotation = m_DefaultRotation;
	}
	
	/// <summary>
	/// Back from the pause menu: a swipe starts over from where the finger lands next.
	/// </summary>
	public void ResumeGame()
	{
		m_Pressed = false;
	}
	#endregion
	
	#region Spawn and loss
	void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
	{
		m_Transform.position = m_StartPosition;
		m_IsAlive = true;
		m_RespawnTime = 0;
		m_IgnoreInputUntil = 0;
		m_Pressed = false;
		m_Regenerated = 0;
		LoadArmorAndHealth();
		DisableShield();
		m_GunnerStartTime = 0;
		ToggleGunners(false);
	}
	
	/// <summary>
	/// The ship stays in the scene after it blows up: during play it costs a life and comes back
	/// after m_RespawnDelay, or, with no life left, the mission ends in LevelManager's game over.
	/// </summary>
	void m_SpriteBase_OnSpriteDetonate(SpriteBase sender)
	{
		m_SpriteBase.CancelInvoke("Kill");
		m_IsAlive = false;
		DisableShield();
		m_GunnerStartTime = 0;
		ToggleGunners(false);
		
		if(LevelManager.mSelf == null || LevelManager.mSelf.m_GameState != LevelManager.GameState.Playing)
		{
			return;
		}
		
		LevelManager.mPlayerInfo.m_Lives--;
		PlayerHUD3D.SetLivesText();
		
		if(LevelManager.mPlayerInfo.m_Lives > 0)
		{
			m_RespawnTime = LevelManager.mSceneInfo.m_Time + m_RespawnDelay;
		}
		else
		{
			LevelManager.mSelf.HandleGameOver();
		}
	}
	#endregion
	
	void Update()
	{
		if(PauseButton.mGamePaused || LevelManager.mSceneInfo == null)
		{
			return;
		}
		
		float time = LevelManager.mSceneInfo.m_Time;
		
		if(!m_IsAlive)
		{
			if(m_RespawnTime > 0 && time >= m_RespawnTime && LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing)
			{
				m_RespawnTime = 0;
				m_SpriteBase.Spawn();
			}
			return;
		}
		
		UpdateShieldAndGunners(time);
		Regenerate();
		
		if(m_SpriteBase.m_Health != m_LastHealth)
		{
			m_LastHealth = m_SpriteBase.m_Health;
			if(PlayerHealthMeter3D.mSelf != null)
			{
				PlayerHealthMeter3D.mSelf.UpdateBlocks();
			}
		}
		
		if(IsInPlay && time >= m_IgnoreInputUntil)
		{
			Move();
		}
	}
	
	void UpdateShieldAndGunners(float time)
	{
		if(m_ShieldStartTime > 0 && time > m_ShieldStartTime + ShieldTotalTimeout)
		{
			m_ShieldStartTime = 0;
			m_ShieldFadeOutStarted = time;
		}
		if(m_ShieldFadeOutStarted > 0 && time > m_ShieldFadeOutStarted + m_ShieldFadeDuration)
		{
			DisableShield();
			PlayAudio_ShieldDisable();
		}
		
		if(m_GunnerStartTime > 0 && time > m_GunnerStartTime + GunnerTotalTimeout)
		{
			m_GunnerStartTime = 0;
			ToggleGunners(false);
		}
	}
	
	/// <summary>
	/// Heals m_RegenerationRate health a second, in whole points, up to the maximum.
	/// </summary>
	void Regenerate()
	{
		if(m_RegenerationRate <= 0 || m_SpriteBase.m_Health >= m_SpriteBase.m_MaxHealth)
		{
			return;
		}
		
		m_Regenerated += m_RegenerationRate * Time.deltaTime;
		if(m_Regenerated >= 1)
		{
			int points = (int)m_Regenerated;
			m_Regenerated -= points;
			m_SpriteBase.m_Health = Mathf.Min(m_SpriteBase.m_MaxHealth, m_SpriteBase.m_Health + points);
		}
	}
	
	/// <summary>
	/// Moves at most mUserSetMoveSpeed units a second toward where the chosen control style puts
	/// the ship, and keeps it on screen.
	/// </summary>
	void Move()
	{
		Vector3 position = m_Transform.position;
		Vector3 target = position;
		float maxStep = mUserSetMoveSpeed * Time.deltaTime;
		
		bool pressed = Input.touchCount > 0 || Input.GetMouseButton(0);
		Vector3 pointer = Vector3.zero;
		if(pressed && Camera.main != null)
		{
			Vector3 screenPoint = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
			pointer = Camera.main.ScreenToWorldPoint(screenPoint);
			pointer.z = position.z;
		}
		
		switch(mControlStyle)
		{
			case ControlStyle.Touch:
				if(pressed)
				{
					target = pointer + m_TouchOffset;
				}
				break;
				
			case ControlStyle.Swipe:
				if(pressed && !m_Pressed)
				{
					m_SwipeStartPointer = pointer;
					m_SwipeStartShip = position;
				}
				if(pressed)
				{
					target = m_SwipeStartShip + (pointer - m_SwipeStartPointer);
				}
				break;
				
			case ControlStyle.Thumbstick:
				if(m_MovementStick != null)
				{
					target = position + new Vector3(m_MovementStick.m_CurrentDirection.x, m_MovementStick.m_CurrentDirection.y, 0f) * maxStep;
				}
				break;
				
			case ControlStyle.Accelerometer:
				// Rolling away from the calibrated centre moves the ship up or down, tilting sideways
				// moves it along; full speed 30 degrees off centre.
				float vertical = Mathf.Clamp((SharedCode.GameOptions.mTiltAngle - SharedCode.GetRollDegreesForInputAcceleration(Input.acceleration)) / 30f, -1f, 1f);
				float horizontal = Mathf.Clamp(-Input.acceleration.y * 2f, -1f, 1f) * (SharedCode.GameOptions.mInvertForward ? -1f : 1f);
				target = position + new Vector3(horizontal, vertical, 0f) * maxStep;
				break;
		}
		m_Pressed = pressed;
		
		position = Vector3.MoveTowards(position, target, maxStep);
		
		Rectangle3D screen = CameraHelper.mScreenBounds3D;
		position.x = Mathf.Clamp(position.x, screen.m_Left, screen.m_Right);
		position.y = Mathf.Clamp(position.y, screen.m_Bottom, screen.m_Top);
		
		m_Transform.position = position;
	}
	
	#region Pickups
	/// <summary>
	/// Flying over a pickup collects it.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		Pickup pickup = collider.gameObject.GetComponent<Pickup>();
		if(pickup == null || !m_IsAlive)
		{
			return;
		}
		
		SpriteBase sprite = collider.gameObject.GetComponent<SpriteBase>();
		if(sprite.m_Available || sprite.m_Detonating || !sprite.m_ColliderEnabled)
		{
			return;
		}
		
		Collect(pickup.m_PickupType);
		pickup.Audio_PlayPickup();
		sprite.Kill();
	}
	
	void Collect(Pickup.PickupType type)
	{
		switch(type)
		{
			case Pickup.PickupType.Health:
				m_SpriteBase.m_Health = Mathf.Min(m_SpriteBase.m_MaxHealth, m_SpriteBase.m_Health + m_HealthPickupAmount);
				break;
			case Pickup.PickupType.GreenCrystal:
				PlayerExperienceMeter3D.IncrementExperience(m_GreenCrystalExperience);
				break;
			case Pickup.PickupType.ExtraLife:
				PlayerHUD3D.IncrementLives(1);
				break;
			case Pickup.PickupType.GoldBar:
				PlayerHUD3D.IncrementGold(m_GoldBarAmount);
				break;
			case Pickup.PickupType.Nuke:
				AddItem(WeaponButton.WeaponType.Useable_Nuke);
				break;
			case Pickup.PickupType.ArmorShield:
				AddItem(WeaponButton.WeaponType.Useable_ArmorShield);
				break;
			case Pickup.PickupType.ReflectionShield:
				AddItem(WeaponButton.WeaponType.Useable_ReflectionShield);
				break;
			case Pickup.PickupType.InvincibilityShield:
				AddItem(WeaponButton.WeaponType.Useable_InvincibilityShield);
				break;
			case Pickup.PickupType.SpiralBlast:
				AddItem(WeaponButton.WeaponType.Useable_SpiralBlast);
				break;
			case Pickup.PickupType.ForceBlast:
				AddItem(WeaponButton.WeaponType.Useable_ForceBlast);
				break;
			case Pickup.PickupType.Turret:
				AddItem(WeaponButton.WeaponType.Useable_Turret);
				break;
			case Pickup.PickupType.GoldShield:
				AddItem(WeaponButton.WeaponType.Special_GoldShield);
				break;
			case Pickup.PickupType.ItemCrate:
				AddItem(GetItemCrateType());
				break;
		}
	}
	
	/// <summary>
	/// An item crate holds one weapon upgrade. In the tutorial the crates hold the standard cannon,
	/// then the standard missile it teaches the player to equip.
	/// </summary>
	WeaponButton.WeaponType GetItemCrateType()
	{
		if(LevelManager.IsTutorialLevel)
		{
			return LevelManager.mPlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Cannon_Standard] > 0 ? WeaponButton.WeaponType.Warhead_Missile_Standard : WeaponButton.WeaponType.Warhead_Cannon_Standard;
		}
		return (WeaponButton.WeaponType)Random.Range((int)WeaponButton.WeaponType.Enhancer_Regeneration, (int)WeaponButton.WeaponType.Special_GoldShield);
	}
	
	void AddItem(WeaponButton.WeaponType type)
	{
		LevelManager.mPlayerInfo.m_WeaponItems[(int)type]++;
		WeaponButton.UpdateWeapon(type);
		WeaponButton.AssignPositions();
	}
	#endregion
}
