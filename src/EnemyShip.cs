using UnityEngine;

[RequireComponent(typeof(SpriteBase))]

public class EnemyShip : MonoBehaviour {
	
	// Called when the gameobject is created via manual spawn or via code
	
	// Transform componen
	private Transform m_Transform;
	// All spawned ships have directions to travel in
	public Vector3 m_ShipDirection = new Vector3(-0.03f, 0.0f, 0.0f);
	
	[HideInInspector]
	public EnemyPrimaryWeaponController m_PrimaryWeapon;
	[HideInInspector]
	public EnemyLaserWeaponController m_LaserWeapon;
	[HideInInspector]
	public EnemyTurretController m_EnemyTurretController;
	[HideInInspector]
	public EnemyBurstChildController m_EnemyBurstChildController;
	[HideInInspector]
	public EnemyDropChildController m_EnemyDropChildController;
	[HideInInspector]
	public SpriteBase m_SpriteBase;
	
	private bool m_EventsAttached = false;
	
	// Debug
	public bool m_Debug = false;
	
	[HideInInspector]
	public EnemySeek m_EnemySeek;
	
	[HideInInspector]
	public Transform m_SpawnSource;
	
	
	// Monobehaviour functions called
	void Awake () 
	{
		// Attach SpriteBase reference of the gameobject
		this.m_SpriteBase = GetComponent<SpriteBase>();
		
		// Attach primary weapon controller
		this.m_PrimaryWeapon = GetComponent<EnemyPrimaryWeaponController>();
		
		// Attach laser weapon controller
		this.m_LaserWeapon = GetComponent<EnemyLaserWeaponController>();
		
		// Attach turret weapon controller
		this.m_EnemyTurretController = GetComponentInChildren<EnemyTurretController>(); 
		
		// Transform
		this.m_Transform = this.transform;
		
		// Seek manager
		this.m_EnemySeek = GetComponent<EnemySeek>();
		
		// Burst Child
		this.m_EnemyBurstChildController = GetComponent<EnemyBurstChildController>();
		
		// Drop Child
		this.m_EnemyDropChildController = GetComponent<EnemyDropChildController>();
		
		// Enhance speed based on difficulty level?
		this.m_ShipDirection *= Mathf.Clamp(MissionSpawnManager.DifficultyMultiplier, 1.0f, 3.0f) * 0.5f;
	}
	
	/// <summary>
	/// At multiplier 6 the delay is halved, and at 0 it is unchanged, e.g. 2.0 at multiplier 3
	/// gives 1.5.
	/// </summary>
	public static float OffsetWeaponDelaysforDifficulty(float delay)
	{
		// The higher the difficulty, the lesser the delay!
		return delay - (delay * 0.5f * (MissionSpawnManager.DifficultyMultiplier/6.0f));
	}
	
	// Use this for initialization
	void Start () 
	{
		// Attach events
		AttachEvents();
		
		// Debug ships launch themselves at Start without going through a manager.
		if(this.m_Debug == true)
		{
			SpawnShip();
		}
	}
	
	public void ResetAll() 
	{
		// Toggle all weapon status to only manual fire
		if(this.m_PrimaryWeapon != null)
		{
			this.m_PrimaryWeapon.ResetAll();
		}
		
		if(this.m_LaserWeapon != null)
		{
			this.m_LaserWeapon.ResetAll();
		}
		
		if(this.m_EnemyBurstChildController != null)
		{
			this.m_EnemyBurstChildController.ResetAll();
		}
		
		if(this.m_EnemyDropChildController != null)
		{
			this.m_EnemyDropChildController.ResetAll();
		}
		
		// Drops any pending delayed SpawnShip or EnableSeek so a reset ship does not launch later.
		CancelInvoke();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	/* SpriteBase Events
	 * Attach events with SpriteBase
	 * so that certain actions
	 * can be done when the
	 *  gameobject is spawned */
	bool AttachEvents()
	{
		// The guard stops the handlers from being added twice when both Start and Spawn call this.
		if(m_EventsAttached == false) 
		{
			// Call the flight sounds
			m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
			
			// Call the Explosion sounds
			m_SpriteBase.OnSpriteDetonate += new SpriteBase.OnSpriteDetonate_EventHandler(m_SpriteBase_OnSpriteDetonate);
			
			// Call for any certain cleanups because "we" killed it, so it counts to our kills
			m_SpriteBase.OnSpriteKill += new SpriteBase.OnSpriteKill_EventHandler(m_SpriteBase_OnSpriteKill);
			
			// Only attach the events once
			m_EventsAttached = true;
		}
		
		return m_EventsAttached;
	}
	
	void m_SpriteBase_OnSpriteSpawn (SpriteBase sender) 
	{
		gameObject.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
	}
		
	void m_SpriteBase_OnSpriteKill (SpriteBase sender) {
		gameObject.SendMessage("OnKill", SendMessageOptions.DontRequireReceiver);
	}
	
	void m_SpriteBase_OnSpriteDetonate (SpriteBase sender) 
	{
		gameObject.SendMessage("OnDetonate", SendMessageOptions.DontRequireReceiver);
	}
	
	// Public methods
	
	public void TogglePrimaryWeapons(bool enabled)
	{
		if(this.m_PrimaryWeapon != null)
		{
			this.m_PrimaryWeapon.enabled = enabled;
		}
	}
	
	public void ToggleLaserWeapons(bool enabled)
	{
		if(this.m_LaserWeapon != null)
		{
			this.m_LaserWeapon.enabled = enabled;
		}
	}
	
	public void FirePrimaryWeapons()
	{
		if(this.m_PrimaryWeapon != null)
		{
			this.m_PrimaryWeapon.FirePrimaryWeapons();
		}
	}
	
	public void FireLasers()
	{
		if(this.m_LaserWeapon != null)
		{
			this.m_LaserWeapon.FireLasers();
		}
	}
	
	public void Spawn(Vector3 position) 
	{
		Spawn (position, 0.0f);
	}
	
	public void Spawn(Vector3 position, float spawnDelay)
	{
		Spawn(position, spawnDelay, m_ShipDirection);
	}
	
	public void Spawn(Vector3 position, float spawnDelay, Vector3 direction) 
	{
		// The given direction replaces the stored one, so it carries over into later Spawn calls
		// that don't pass a direction.
		this.m_ShipDirection = direction;
		
		if(!AttachEvents())
			return;
		
		// Inform manager that this enemy is not available for spawning
		this.m_SpriteBase.m_Available = false;
		
		// Set the location
		this.m_Transform.position = position;
		
		// Spawn instantly if they're not planning to be delayed
		if(spawnDelay > 0.0f)
		{
			Invoke("SpawnShip", spawnDelay);
		}
		else 
		{
			SpawnShip();
		}
		
	}
	
	public void SpawnLocal(Vector3 localPosition) 
	{
		SpawnLocal (localPosition, 0.0f);
	}
	
	public void SpawnLocal(Vector3 localPosition, float spawnDelay)
	{
		// A group or boss may launch its ships in the frame it wakes them, before their Start.
		AttachEvents();
		
		// Inform manager that this enemy is not available for spawning
		// fetch this one, so that it can used for the next 
		// implementation of the team move
		this.m_SpriteBase.m_Available = false;
		
		// Set the location LOCAL TO THE PARENT'S Coordinates since we're acting like a child
		// hence we can also have the members pause/resume/stop
		this.m_SpriteBase.m_Transform.localPosition = localPosition;
		
		// Spawn instantly if they're not planning to be delayed
		if(spawnDelay > 0.0f)
		{
			Invoke("SpawnShip", spawnDelay);
		}
		else 
		{
			SpawnShip();
		}
		
	}
	
	private void SpawnShip()
	{
		// Set direction
		this.m_SpriteBase.SetDirection(m_ShipDirection);
		// Launch
		this.m_SpriteBase.Spawn();
		
		// set positional source reference if not nul
		if(this.m_SpawnSource != null)
			this.m_SpriteBase.m_Transform.position = this.m_SpawnSource.position;
	}
	
	/*----------------------------------------
	 * OnDisable, stop all invokes
	 *---------------------------------------*/
	void OnDisable() 
	{
		CancelInvoke();
		if(this.m_EnemyTurretController != null)
		{
			// The turret child is hidden along with the ship and shown again in OnEnable.
			this.m_EnemyTurretController.gameObject.SetActive(false);
		}
	}
	
	/*----------------------------------------
	 * OnEnable, reactivate the turret
	 *---------------------------------------*/
	void OnEnable() 
	{
		if(this.m_EnemyTurretController != null)
		{
			this.m_EnemyTurretController.gameObject.SetActive(true);
		}
	}
	
	// Make the ship face the player always
	public void FacePlayer()
	{
		if(PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive == true)
		{
			SharedCode.RotateZTowardsObject(m_SpriteBase.m_Transform, PlayerShip.mSelf.m_Transform, 360.0f, 1.0f);
		}
	}
	
	public void QueueSeek(float fuse)
	{
		if(this.m_EnemySeek != null)
			this.m_EnemySeek.enabled = false;
		
		// Seek stays off until the fuse runs out; ResetAll or OnDisable cancels the pending
		// re-enable.
		Invoke("EnableSeek", fuse);
	}
	
	private void EnableSeek()
	{
		if(this.m_EnemySeek != null)
			this.m_EnemySeek.enabled = true;
	}
}
