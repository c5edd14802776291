using UnityEngine;

/// <summary>
/// The pooled, self-moving sprite under every ship, projectile and pickup. A pool (a manager)
/// creates it once and reuses it: Spawn takes it out of the pool (m_Available false), Kill puts it
/// back. While spawned it moves by its direction each frame, watches the screen bounds, takes
/// damage, and on death detonates with its emitters before it is killed.
/// </summary>
public class SpriteBase : MonoBehaviour
{
	public delegate void OnSpriteSpawn_EventHandler(SpriteBase sender);
	public event OnSpriteSpawn_EventHandler OnSpriteSpawn;
	
	public delegate void OnSpriteKill_EventHandler(SpriteBase sender);
	public event OnSpriteKill_EventHandler OnSpriteKill;
	
	public delegate void OnSpriteDetonate_EventHandler(SpriteBase sender);
	public event OnSpriteDetonate_EventHandler OnSpriteDetonate;
	
	public delegate void OnSpriteEnteredScreen_EventHandler(SpriteBase sender);
	public event OnSpriteEnteredScreen_EventHandler OnSpriteEnteredScreen;
	
	/// <summary>
	/// Every sprite that has woken in the scene, in wake order; null until the first one wakes and
	/// again after ResetStatic.
	/// </summary>
	public static SpriteBase[] mAllSprites = null;
	
	/// <summary>
	/// Directions are given in units per 1/60 second frame, so a direction of 0.03 moves 1.8 units a
	/// second.
	/// </summary>
	public static float mMovementSpeedOffset = 60.0f;
	
	/// <summary>
	/// A sprite that never entered the screen, or one that ignores the screen bounds, is returned
	/// to its pool after this many seconds outside them.
	/// </summary>
	const float mMaxTimeOutOfBounds = 10.0f;
	
	private static int mNextIdentity = 0;
	
	public int m_MaxHealth = 10;
	public int m_Damage = 10;
	public int m_Points = 0;
	public float m_SphereColliderRadus = 0.5f;
	public bool m_BypassDamage = false;
	public bool m_IgnoreScreenBounds = false;
	public bool m_DisableEmitters = false;
	/// <summary>
	/// Seconds the detonation plays before the sprite is killed and returned to its pool.
	/// </summary>
	public float m_DetonationDuration = 0.5f;
	
	public ParticleSpawnManager.Emitters m_DetonationEmitter1 = ParticleSpawnManager.Emitters.None;
	public ParticleSpawnManager.Emitters m_DetonationEmitter2 = ParticleSpawnManager.Emitters.None;
	
	[HideInInspector]
	public int m_Health;
	[HideInInspector]
	public bool m_Available = true;
	[HideInInspector]
	public bool m_Detonating = false;
	[HideInInspector]
	public bool m_ColliderEnabled = false;
	[HideInInspector]
	public bool m_HasEnteredScreen = false;
	[HideInInspector]
	public bool m_CurrentlyInScreen = false;
	/// <summary>
	/// True while another script (an orbit, a cycle) sets the position, so the sprite does not move
	/// itself.
	/// </summary>
	[HideInInspector]
	public bool m_ExternalTranslation = false;
	[HideInInspector]
	public string m_LayerName;
	[HideInInspector]
	public bool m_IsShootableEnemy;
	[HideInInspector]
	public int m_Identity;
	[HideInInspector]
	public Transform m_Transform;
	/// <summary>
	/// The transform that homing projectiles steer at.
	/// </summary>
	[HideInInspector]
	public Transform m_CurrentTransform;
	[HideInInspector]
	public Projectile m_ProjectileInstance;
	
	private Vector3 m_Direction;
	private float m_TimeOutOfBounds;
	private Collider[] m_Colliders;
	private Renderer[] m_Renderers;
	private ParticleEmitter[] m_Emitters;
	
	void Awake()
	{
		m_Transform = transform;
		m_CurrentTransform = m_Transform;
		m_LayerName = LayerMask.LayerToName(gameObject.layer);
		// The layers the player's weapons and gunners go after.
		m_IsShootableEnemy = m_LayerName == "Enemy" || m_LayerName == "EnemyBoss" || m_LayerName == "Environment" || m_LayerName == "EnemyWeaponShootable";
		m_Identity = ++mNextIdentity;
		m_Health = m_MaxHealth;
		
		m_ProjectileInstance = GetComponent<Projectile>();
		if(m_ProjectileInstance == null && m_Transform.parent != null)
		{
			m_ProjectileInstance = m_Transform.parent.GetComponent<Projectile>();
		}
		
		m_Colliders = GetComponentsInChildren<Collider>();
		m_Renderers = GetComponentsInChildren<Renderer>();
		m_Emitters = GetComponentsInChildren<ParticleEmitter>();
		
		// Appended one by one, so the array always holds exactly the sprites that woke.
		if(mAllSprites == null)
		{
			mAllSprites = new SpriteBase[] { this };
		}
		else
		{
			SpriteBase[] all = new SpriteBase[mAllSprites.Length + 1];
			mAllSprites.CopyTo(all, 0);
			all[mAllSprites.Length] = this;
			mAllSprites = all;
		}
	}
	
	/// <summary>
	/// Clears the sprite list before the mission scene is left; the next scene's sprites build it
	/// again as they wake.
	/// </summary>
	public static void ResetStatic()
	{
		mAllSprites = null;
		mNextIdentity = 0;
	}
	
	/// <summary>
	/// Sprites on the layer that are out of their pool; detonating ones count only when asked.
	/// </summary>
	public static int CountUnavailableForLayer(string layer, bool includeDetonating)
	{
		int count = 0;
		if(mAllSprites != null)
		{
			for(int i = 0; i < mAllSprites.Length; i++)
			{
				if(!mAllSprites[i].m_Available && mAllSprites[i].m_LayerName == layer && (includeDetonating || !mAllSprites[i].m_Detonating))
				{
					count++;
				}
			}
		}
		return count;
	}
	
	public Vector3 Direction
	{
		get { return m_Direction; }
	}
	
	/// <summary>
	/// Sets the movement per frame and turns the sprite to face it.
	/// </summary>
	public void SetDirection(Vector3 direction)
	{
		m_Direction = direction;
		FaceCurrentDirection();
	}
	
	/// <summary>
	/// Turns the sprite about z so its right (x) axis points along the direction; a zero direction
	/// keeps the rotation.
	/// </summary>
	public void FaceCurrentDirection()
	{
		if(m_Direction.x != 0 || m_Direction.y != 0)
		{
			Vector3 angles = m_Transform.eulerAngles;
			angles.z = Mathf.Atan2(m_Direction.y, m_Direction.x) * Mathf.Rad2Deg;
			m_Transform.eulerAngles = angles;
		}
	}
	
	/// <summary>
	/// Seconds the sprite has been outside the screen bounds in its current stretch; read while
	/// OnSpriteEnteredScreen runs it still holds the stretch that just ended.
	/// </summary>
	public float TimeOutOfBounds
	{
		get { return m_TimeOutOfBounds; }
	}
	
	/// <summary>
	/// True while the player ship this sprite belongs to has its shield up.
	/// </summary>
	public bool IsPlayerShieldEnabled
	{
		get { return PlayerShip.mSelf != null && PlayerShip.mSelf.m_SpriteBase == this && PlayerShip.mSelf.m_Shield != null && PlayerShip.mSelf.m_Shield.gameObject.activeSelf; }
	}
	
	/// <summary>
	/// Takes the sprite out of its pool at its current position: full health, shown, colliding and
	/// moving.
	/// </summary>
	public void Spawn()
	{
		CancelInvoke("Kill");
		m_Available = false;
		m_Detonating = false;
		m_HasEnteredScreen = false;
		m_CurrentlyInScreen = false;
		m_TimeOutOfBounds = 0;
		m_Health = m_MaxHealth;
		
		gameObject.SetActive(true);
		enabled = true;
		ToggleRenderers(true);
		ToggleColliders(true);
		ToggleEmitters(!m_DisableEmitters);
		
		if(OnSpriteSpawn != null)
		{
			OnSpriteSpawn(this);
		}
	}
	
	/// <summary>
	/// Returns the sprite to its pool. The kill event runs only for a sprite that was in use, and
	/// before it counts as available again.
	/// </summary>
	public void Kill()
	{
		CancelInvoke("Kill");
		
		if(!m_Available && OnSpriteKill != null)
		{
			OnSpriteKill(this);
		}
		
		m_Available = true;
		m_Detonating = false;
		m_HasEnteredScreen = false;
		m_CurrentlyInScreen = false;
		m_TimeOutOfBounds = 0;
		
		ToggleColliders(false);
		ToggleRenderers(false);
		ToggleEmitters(false);
		enabled = false;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Blows the sprite up once: it is killed after m_DetonationDuration, the event runs before it
	/// counts as detonating, its emitters burst where it is, and it stops colliding and hides.
	/// </summary>
	public void Detonate()
	{
		if(m_Detonating || m_Available)
		{
			return;
		}
		
		// Queued before the event, so a handler can keep the sprite (the player's ship does).
		Invoke("Kill", m_DetonationDuration);
		
		if(OnSpriteDetonate != null)
		{
			OnSpriteDetonate(this);
		}
		
		m_Detonating = true;
		ToggleColliders(false);
		ToggleRenderers(false);
		ToggleEmitters(false);
		
		ParticleSpawnManager.SpawnEmitter(m_DetonationEmitter1, 10, m_Transform.position);
		ParticleSpawnManager.SpawnEmitter(m_DetonationEmitter2, 10, m_Transform.position);
	}
	
	public bool ApplyDamage(int damage)
	{
		return ApplyDamage(damage, null, true);
	}
	
	public bool ApplyDamage(int damage, SpriteBase source)
	{
		return ApplyDamage(damage, source, true);
	}
	
	/// <summary>
	/// Takes damage and returns true only on the hit that takes health to zero, so a kill is
	/// reported (and its points awarded by the caller) once. The player ship's armor absorbs first.
	/// </summary>
	public bool ApplyDamage(int damage, SpriteBase source, bool showCaption)
	{
		if(m_BypassDamage || m_Available || m_Detonating || m_Health <= 0 || damage <= 0)
		{
			return false;
		}
		
		if(PlayerShip.mSelf != null && PlayerShip.mSelf.m_SpriteBase == this)
		{
			damage = PlayerShip.mSelf.AbsorbDamage(damage);
		}
		
		m_Health -= damage;
		
		if(showCaption && damage > 0 && SharedCode.GameOptions.mShowDamageCaptions)
		{
			ScrollingText scrollingText;
			if(ScrollingTextManager.mSelf != null && ScrollingTextManager.GetAvailableScrollingText(out scrollingText))
			{
				scrollingText.ShowScrolling(damage.ToString(), m_Transform.position + new Vector3(0f, 0f, -1f), new Vector2(0f, 0.01f), 0.5f, ScrollingTextManager.MaterialColor.Red);
			}
		}
		
		if(m_Health <= 0)
		{
			m_Health = 0;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Awards this sprite's kill to the player: score, the kill count for enemy ships, experience,
	/// the HUD, and a chance of a pickup where it died.
	/// </summary>
	public void ApplyPoints()
	{
		LevelManager.mSceneInfo.IncrementScore(m_Points);
		
		if(m_LayerName == "Enemy")
		{
			LevelManager.mSceneInfo.m_EnemiesKilled++;
		}
		
		if(m_Points > 0)
		{
			float aptitude = PlayerShip.mSelf != null ? PlayerShip.mSelf.m_AptitudeBoost : 0f;
			PlayerExperienceMeter3D.IncrementExperience((int)(m_Points * (1f + aptitude)));
			PlayerHUD3D.ShowScoreIncrease(m_Points);
		}
		
		PlayerHUD3D.SetScoreText();
		PlayerHUD3D.SetKillsText();
		
		if(m_LayerName == "Enemy" && PickupManager.mSelf != null)
		{
			// The pickup manager's cooldowns and unlocks decide whether the rolled type drops. The
			// gold shield (last) is no random drop: only the last boss leaves it.
			PickupManager.SpawnPickup((Pickup.PickupType)Random.Range(0, (int)Pickup.PickupType.GoldShield), m_Transform.position, m_SphereColliderRadus);
		}
	}
	
	/// <summary>
	/// An enemy projectile turned back by the reflection shield: it now hits what player fire hits,
	/// with the extra damage given.
	/// </summary>
	public void EnableDeflectedByPlayer(int extraDamage)
	{
		m_LayerName = "PlayerWeapon";
		m_Damage += extraDamage;
	}
	
	void Update()
	{
		if(PauseButton.mGamePaused || m_Available)
		{
			return;
		}
		
		if(!m_ExternalTranslation && !m_Detonating)
		{
			m_Transform.position += m_Direction * mMovementSpeedOffset * Time.deltaTime;
		}
		
		UpdateScreenBounds();
	}
	
	/// <summary>
	/// The screen is widened by the collider radius, so a sprite counts as in screen while any part
	/// of it shows. A sprite that entered and then left is killed at once unless it ignores the
	/// bounds; any sprite out longer than mMaxTimeOutOfBounds is killed.
	/// </summary>
	void UpdateScreenBounds()
	{
		Vector3 position = m_Transform.position;
		Rectangle3D screen = CameraHelper.mScreenBounds3D;
		bool inScreen = position.x + m_SphereColliderRadus >= screen.m_Left && position.x - m_SphereColliderRadus <= screen.m_Right
			&& position.y - m_SphereColliderRadus <= screen.m_Top && position.y + m_SphereColliderRadus >= screen.m_Bottom;
		
		if(inScreen)
		{
			if(!m_CurrentlyInScreen)
			{
				m_CurrentlyInScreen = true;
				m_HasEnteredScreen = true;
				if(OnSpriteEnteredScreen != null)
				{
					OnSpriteEnteredScreen(this);
				}
			}
			m_TimeOutOfBounds = 0;
		}
		else
		{
			bool left = m_CurrentlyInScreen;
			m_CurrentlyInScreen = false;
			m_TimeOutOfBounds += Time.deltaTime;
			
			// The player's ship is kept on screen by its own controls and never pooled.
			if(m_Detonating || m_LayerName == "Player")
			{
				return;
			}
			
			if((left && !m_IgnoreScreenBounds) || m_TimeOutOfBounds > mMaxTimeOutOfBounds)
			{
				Kill();
			}
		}
	}
	
	/// <summary>
	/// Sprites meet through their trigger colliders. The sprite that does the harm handles the hit:
	/// player fire hurts enemies, enemy fire and enemy ships hurt the player. A sprite whose
	/// collider sits on a child object gets no message itself, so the sprite it touched handles
	/// the hit for it. Homing sensors never hit, and pickups are collected by the player ship.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "HomingCollider")
		{
			return;
		}
		
		SpriteBase other = collider.gameObject.GetComponent<SpriteBase>();
		bool otherIsMessaged = other != null;
		for(Transform parent = collider.transform.parent; other == null && parent != null; parent = parent.parent)
		{
			other = parent.GetComponent<SpriteBase>();
		}
		
		if(other == null || other == this)
		{
			return;
		}
		
		if(CanHit(other))
		{
			Hit(other);
		}
		else if(!otherIsMessaged && other.CanHit(this))
		{
			other.Hit(this);
		}
	}
	
	/// <summary>
	/// Both must be in play and colliding; a player with the shield up is hit through the shield's
	/// own collider instead.
	/// </summary>
	bool CanHit(SpriteBase target)
	{
		return m_ColliderEnabled && target.m_ColliderEnabled && !m_Available && !m_Detonating && !target.m_Available && !target.m_Detonating
			&& CanHit(target.m_LayerName) && !target.IsPlayerShieldEnabled;
	}
	
	/// <summary>
	/// A kill detonates the target, and scores it when player fire made it. A projectile is spent
	/// on any hit; a ship takes the target's damage in return.
	/// </summary>
	void Hit(SpriteBase target)
	{
		if(target.ApplyDamage(m_Damage, this))
		{
			if(m_LayerName == "PlayerWeapon")
			{
				target.ApplyPoints();
			}
			target.Detonate();
		}
		
		if(m_ProjectileInstance != null)
		{
			Detonate();
		}
		else if(ApplyDamage(target.m_Damage, target))
		{
			if(target.m_LayerName == "Player")
			{
				ApplyPoints();
			}
			Detonate();
		}
	}
	
	bool CanHit(string targetLayer)
	{
		switch(m_LayerName)
		{
			case "PlayerWeapon":
				return targetLayer == "Enemy" || targetLayer == "EnemyBoss" || targetLayer == "Environment"
					|| targetLayer == "EnemyWeaponShootable" || targetLayer == "SequenceObject";
			case "EnemyWeapon":
			case "EnemyWeaponShootable":
			case "Enemy":
			case "EnemyBoss":
			case "Environment":
			case "SequenceObject":
				return targetLayer == "Player";
		}
		return false;
	}
	
	void ToggleColliders(bool enabled)
	{
		m_ColliderEnabled = enabled;
		if(m_Colliders != null)
		{
			for(int i = 0; i < m_Colliders.Length; i++)
			{
				// The homing sensor is switched by its projectile, not here.
				if(m_Colliders[i].tag != "HomingCollider")
				{
					m_Colliders[i].enabled = enabled;
				}
			}
		}
	}
	
	void ToggleRenderers(bool enabled)
	{
		if(m_Renderers != null)
		{
			for(int i = 0; i < m_Renderers.Length; i++)
			{
				m_Renderers[i].enabled = enabled;
			}
		}
	}
	
	void ToggleEmitters(bool emit)
	{
		if(m_Emitters != null)
		{
			for(int i = 0; i < m_Emitters.Length; i++)
			{
				m_Emitters[i].emit = emit;
			}
		}
	}
}
