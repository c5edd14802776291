using UnityEngine;

/// <summary>
/// Shield attached to the player ship; the last instance to wake is reachable through mSelf.
/// </summary>
public class ForceField : MonoBehaviour
{
	#region Types
	public enum ShieldType
	{
		Armor,
		Reflection,
		Invincibility,

		Gold
	}
	#endregion
	
	#region References
	public static ForceField mSelf = null;
	
	public float m_RepelSpeed = 0.05f;
	public float m_SpinSpeed = 0.35f;
	
	public AudioClip m_ShieldHit;
	
	//local
	Transform m_Transform = null;	
	Renderer[] m_ChildRenderers = null;
	
	public ShieldType m_ShieldType;
	public Material[] m_Materials;

	public LaserBeam m_EnemyLaserBeamPrefab = null;
	/// <summary>
	/// Sets the fixed pool size: at most this many enemy beams can be reflected at once, and extra
	/// beams queued while every slot is taken are ignored.
	/// </summary>
	int m_MaxReflectionBeams = 5; //maximum number of simultaneous enemies (bosses) we want to beam
	
	LaserBeam[] m_ReflectionBeams;
	LaserBeam[] m_LaserBeamTargets;
	public string[] m_HitLayers;
	#endregion
	
	#region Standard Methods
	void Awake()
	{
		mSelf = this;
			
		m_Transform = transform;
		m_ChildRenderers = GetComponentsInChildren<Renderer>();
	
		//prepare reflection beams
		if(m_EnemyLaserBeamPrefab != null)
		{
				//prepare beams
				m_ReflectionBeams = new LaserBeam[m_MaxReflectionBeams];
				// Targets and reflection beams are parallel arrays; slot i of one always pairs
				// with slot i of the other.
				m_LaserBeamTargets = new LaserBeam[m_ReflectionBeams.Length];
				
				for(int i = 0; i < m_ReflectionBeams.Length; i++)
				{
						// Beams are pre-instantiated and parented to the shield so firing later
						// needs no allocation and they move with the ship.
						m_ReflectionBeams[i] = (LaserBeam)Object.Instantiate(m_EnemyLaserBeamPrefab);
						
						m_ReflectionBeams[i].m_Transform.parent = m_Transform;
						m_ReflectionBeams[i].m_Transform.localPosition = Vector3.zero;
						
						m_ReflectionBeams[i].gameObject.SetActive(false);
						m_ReflectionBeams[i].m_DirectionType = LaserBeam.DirectionType.Manual;
						// Reflected beams hit the same layers as the shield.
						m_ReflectionBeams[i].m_HitLayers = m_HitLayers; //same hit layer(s) as shield
						// The mask is derived from m_HitLayers, so it must be recomputed after
						// assigning them.
						m_ReflectionBeams[i].ComputeHitLayerMask();
				}
		}
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		FireReflectedLaserBeams();
	}
	#endregion
	
	#region Utility Methods
	void AudioClip_PlayHit()
	{
		if(m_ShieldHit != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_ShieldHit, m_Transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}
	
	public void Initialize(ShieldType type)
	{
		m_ShieldType = type;
		
		if(m_ChildRenderers == null)
		{
			m_ChildRenderers = GetComponentsInChildren<Renderer>();
		}
		
		for(int i = 0; i < m_ChildRenderers.Length; i++)
		{
			// Materials are indexed by the enum value, so m_Materials needs one entry per
			// ShieldType in declaration order (Armor 0 through Gold 3).
			m_ChildRenderers[i].sharedMaterial = m_Materials[(int)type];
		}
	}
	
	/// <summary>
	/// Called with each hit from an enemy beam. A beam already queued only moves its reflection
	/// origin to the new hit point; otherwise it takes the first free slot.
	/// </summary>
	public void QueueReflectedLaserBeam(LaserBeam enemyTargetBeam, Vector3 hitPoint)
	{
		for(int i = 0; i < m_LaserBeamTargets.Length; i++)
		{
			//if the enemy (boss) victim has already been queued up
			if(m_LaserBeamTargets[i] != null && m_LaserBeamTargets[i].Equals(enemyTargetBeam))
			{
				// Stored as an offset from the shield, because the beam is parented to the shield
				// transform.
				m_ReflectionBeams[i].m_Transform.localPosition = hitPoint - m_Transform.position;
				return;
			}
		}
		
		//else queue up a new enemy (boss) victim
		for(int i = 0; i < m_LaserBeamTargets.Length; i++)
		{
			//if slot is empty, store enemy boss beam
			if(m_LaserBeamTargets[i] == null)
			{
				m_LaserBeamTargets[i] = enemyTargetBeam;
				m_ReflectionBeams[i].m_Transform.localPosition = hitPoint - m_Transform.position;
				return;
			}
		}
	}
	
	/// <summary>
	/// Runs every frame. A slot keeps firing only while its enemy beam is still firing and touching
	/// something; otherwise the slot is freed and its beam stopped.
	/// </summary>
	void FireReflectedLaserBeams()
	{
		if(m_LaserBeamTargets != null)
		{
			for(int i = 0; i < m_LaserBeamTargets.Length; i++)
			{
				//if this reflection beam has a boss queued up to be attacked
				if(m_LaserBeamTargets[i] != null
				&& m_LaserBeamTargets[i].IsFiring
				&& m_LaserBeamTargets[i].m_LastContactedTarget != null)
				{
					m_ReflectionBeams[i].m_Damage = m_LaserBeamTargets[i].m_Damage;
					// Aims the reflection back at the source beam's origin and copies that beam's
					// damage.
					m_ReflectionBeams[i].SetDirection(m_LaserBeamTargets[i].m_Transform.position - m_ReflectionBeams[i].m_Transform.position);
					m_ReflectionBeams[i].FireConstant();
				}
				else
				{
					m_ReflectionBeams[i].StopConstantFire();
					
					//remove target from enemy beam (boss)
					m_LaserBeamTargets[i] = null;
				}
			}
		}
	}
	
	/// <summary>
	/// disable reflected laser beams
	/// </summary>
	public void DisableReflectedLaserBeams()
	{
		if(m_LaserBeamTargets != null)
		{
			for(int i = 0; i < m_LaserBeamTargets.Length; i++)
			{
				m_ReflectionBeams[i].Reset();
				
				//remove target from enemy beam (boss)
				m_LaserBeamTargets[i] = null;
			}
		}
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		// Clears all slots so no reflected beam stays lit or keeps a stale target while the shield
		// is off.
		DisableReflectedLaserBeams();
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag != "HomingCollider")
		{
			HandleShieldCollision(collider.gameObject.GetComponent<SpriteBase>());
		}
	}
	
	void OnTriggerStay(Collider collider)
	{
		// Only Gold keeps applying contact every physics step; the other modes act once, on entry.
		if(collider.tag != "HomingCollider" && m_ShieldType == ShieldType.Gold)
		{
			HandleShieldCollision(collider.gameObject.GetComponent<SpriteBase>());
		}
	}
	
	/// <summary>
	/// Handles shield (force field) collisions with the player ship.
	/// </summary>
	/// <returns><c>true</c>, if shield collider was handled, <c>false</c> otherwise.</returns>
	/// <param name="spriteBase">Sprite base.</param>
	public bool HandleShieldCollision(SpriteBase spriteBase)
	{
		// Null when the collider has no SpriteBase; such objects and disabled colliders are
		// ignored.
		if(spriteBase != null && spriteBase.m_ColliderEnabled == true)
		{
			switch(m_ShieldType)
			{
				//if active while player is hit by a projectile
				case ShieldType.Armor:
					switch(spriteBase.m_LayerName)
					{
						case "EnemyWeapon":
							spriteBase.Detonate();
							
						break;
						case "EnemyWeaponShootable":
							spriteBase.ApplyPoints();
							spriteBase.Detonate();
						
						break;
					}
				
				break;

				//if active while player is hit by a projectile
				case ShieldType.Reflection:
					
					//we only want to deflect projectiles whose progenitor threat was an enemy
					switch(spriteBase.m_LayerName)
					{
						case "EnemyWeapon":
						case "EnemyWeaponShootable":
							
							//if it's a projectile
							if(spriteBase.m_ProjectileInstance != null)
							{
								//flash
								AudioClip_PlayHit();
								
								//change direction back towards the shield's origin
								spriteBase.m_ProjectileInstance.m_SpriteBase.SetDirection(SharedCode.CalculateVelocity(spriteBase.m_Transform.position, m_Transform.position, spriteBase.m_ProjectileInstance.m_SpriteBase.Direction.magnitude * 1.1f));
								spriteBase.m_ProjectileInstance.m_SpriteBase.FaceCurrentDirection();
								// Marks the projectile as deflected so it behaves as player fire
								// from now on.
								spriteBase.EnableDeflectedByPlayer(0);
								
								// Only the Reflection deflect and Invincibility boss contact
								// return true; every other path returns false even when something
								// was destroyed.
								return true;
							}
						break;
					}
				
				break;
				
				//if active while player is hit by a projectile or by the player
				case ShieldType.Invincibility:
					switch(spriteBase.m_LayerName)
					{
						case "EnemyWeapon":
							spriteBase.Detonate();
							
						break;
						
						//destroy home base
						case "EnemyBoss":
						case "SequenceObject":
							// Touching a boss or sequence object ends invincibility instead of
							// damaging it.
							PlayerShip.mSelf.DisableShield();
							PlayerShip.mSelf.PlayAudio_ShieldDisable();
							return true;
						
						//shootable enemy type projectile and enemies - ie rockets, drones, mines, trackers/chasers
						case "EnemyWeaponShootable":
						case "Environment":
						case "Enemy":
							if(spriteBase.ApplyDamage(100 + PlayerShip.mSelf.m_DamageBoost))
							{								
								spriteBase.ApplyPoints();
								spriteBase.Detonate();
							}
						
						break;
					}					
				break;
				
				//active while the player is hit by a projectile. while active, player will no longer take damage, but, after the first hit, will lose his shields on all successive hits
				case ShieldType.Gold:
					
					// In Gold mode the player still takes the hit's damage first; enemy effects
					// apply only if the ship survives.
					if(PlayerShip.mSelf.m_SpriteBase.ApplyDamage(spriteBase.m_Damage, spriteBase))
					{
						PlayerShip.mSelf.m_SpriteBase.Detonate();
					}
					else
					{
						switch(spriteBase.m_LayerName)
						{
							case "EnemyWeapon":
								spriteBase.Detonate();
								
							break;
							
							//destroy home base
							case "EnemyBoss":
							case "SequenceObject":
								if(spriteBase.ApplyDamage(500 + PlayerShip.mSelf.m_DamageBoost))
								{
									spriteBase.ApplyPoints();
									spriteBase.Detonate();
								}
								
							break;
							
							case "EnemyWeaponShootable":
							case "Environment":
							case "Enemy":
								if(spriteBase.ApplyDamage(500 + PlayerShip.mSelf.m_DamageBoost))
								{
									spriteBase.ApplyPoints();
									spriteBase.Detonate();
								}
							
							break;
						}		
					}			
				break;
			}
		}
		
		return false;
	}
	#endregion
}
