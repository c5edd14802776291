using UnityEngine;

public class EnemyManager : MonoBehaviour {
	
	// Enum type of Spawn
	public enum SpawnType {
		Automatic,
		Manual
	};
	
	// Enemy Prefab
	public EnemyShip m_EnemyShipPrefab;
	
	// Total Enemies in our scene at any given moment
	public int m_TotalEnemies;

	// Spawn / Launch specifics
	public SpawnType m_SpawnType = SpawnType.Manual;
	private float m_LastSpawn = 0.0f;
	public int m_UnitsPerSpawn = 1;
	public float m_UnitSpawnGap = 0.0f;
	public Vector2 m_UnitOffset = new Vector2(0.0f, 0.0f);
	public bool m_AlternateOffset = false;
	
	// Enemy Gameobject components
	private MeshRenderer m_MeshRenderer;
	private Bounds m_MeshBounds;
	private Transform m_Transform;
	
	// Auto Spawn randomized times
	public float m_minSpawnTime = 1.0f;
	public float m_maxSpawnTime = 2.0f;
	private float m_SpawnTime;
	
	// Object Size
	private Vector3 m_PrefabSize;
	
	// Cached prefab bounds
	private Bounds m_prefabBounds;
	
	// Points awarded for destroying an enemy
	private int m_CalculatedPointsPerEnemy = 0;
	public int CalculatedPointsPerEnemy { get { return m_CalculatedPointsPerEnemy; } }
	
	// Cloned Enemies for re-cycling
	private EnemyShip[] m_EnemyShips;
	
	// Monobehaviour Methods
	// Attach shared pointers and initialise the gameobject
	void Awake () 
	{
		// Cache renderer
		this.m_MeshRenderer = GetComponent<MeshRenderer>();
		
		// Cache mesh bounds for "Spawn Location" randomizing
		this.m_MeshBounds = this.m_MeshRenderer.bounds;
		
		// Hide the mesh renderer, its not intended for gameplay, just for manager bounds
		this.m_MeshRenderer.enabled = (false);
		
		// cache the transform
		this.m_Transform = this.transform;
		
		// Instantiate the prefab enemies
		this.m_EnemyShips = new EnemyShip[this.m_TotalEnemies];
		 	
		// Compile the set of enemies
		for(int i = 0; i < this.m_TotalEnemies; i++)
		{
			// Every pooled ship is created here once; spawning only reuses these, so
			// m_TotalEnemies caps how many enemies can be alive at the same time.
			this.m_EnemyShips[i] = (EnemyShip)Instantiate(this.m_EnemyShipPrefab);
			
			// Cache extents in 3D
			if(i == 0) 
			{
				if(this.m_EnemyShips[i].GetComponent<Collider>() != null) 
				{
					// Only the first clone is measured and all clones are assumed to share its
					// size; the collider is preferred and a child MeshRenderer is the fallback.
					this.m_prefabBounds = this.m_EnemyShips[i].GetComponent<Collider>().bounds;
				}
				else
				{
					this.m_prefabBounds = this.m_EnemyShips[i].GetComponentInChildren<MeshRenderer>().bounds;
				}
				
				this.m_PrefabSize = this.m_prefabBounds.size;
				
				if(this.m_EnemyShips[i].m_SpriteBase != null) 
				{
					// Points are also read from the first clone only, and stay 0 when it has no
					// SpriteBase.
					this.m_CalculatedPointsPerEnemy = m_EnemyShips[i].m_SpriteBase.m_Points;
				}
			}
			
			// Clones start inactive and sit in the pool until Spawn is called on them.
			this.m_EnemyShips[i].gameObject.SetActive(false);
		}
	}
	
	
	// Helper Public methods
	public void AdjustOutsideScreen()
	{
		Vector3 position = this.m_Transform.position;
		
		// Moves the manager one unit past the right screen edge so random launch points start just
		// off screen.
		position.x = CameraHelper.mScreenBounds3D.m_Right + 1.0f;
		
		this.m_Transform.position = position;
		// Bounds are read again because the transform moved; the cached bounds from Awake would
		// still describe the old position.
		this.m_MeshBounds = this.m_MeshRenderer.bounds;
		this.m_MeshRenderer.enabled = (false);		
	}
	
	// Start
	// in game loop go go
	void Start ()
	{
		// Order matters: the manager is placed before the timer is set and the pool is cleared, so
		// the first spawn uses the new bounds.
		AdjustOutsideScreen();
		ResetAutoSpawn();
		ResetAll();
	}
	
	void ResetAutoSpawn () 
	{
		if(this.m_SpawnType == SpawnType.Automatic)
		{
			// The next auto spawn is due once scene time passes m_LastSpawn + m_SpawnTime, a
			// random 1 to 2 seconds by default.
			m_LastSpawn = LevelManager.mSceneInfo.m_Time;
			m_SpawnTime = Random.Range (m_minSpawnTime, m_maxSpawnTime);
		}
	}
	
	public void ResetAll()
	{
		// Remove any enemies on screen
		for(int i = 0; i < this.m_EnemyShips.Length; i++)
		{
			// Kill runs before ResetAll on every pooled ship, including ones never spawned.
			this.m_EnemyShips[i].m_SpriteBase.Kill();
			this.m_EnemyShips[i].ResetAll();
		}
		
		ResetAutoSpawn();
	}
		
	// Update is called once per frame
	void Update () 
	{	
		// If we're paused, don't update
		if(PauseButton.mGamePaused)
			return;
			
		// Automatically spawn enemies
		if(this.m_SpawnType == SpawnType.Automatic && LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn) 
		{
			AutoSpawn ();
			ResetAutoSpawn ();
		}
	}
	
	// Return a position for our enemies to spawn in 3D
	Vector3 GetLaunchPosition(int unitsPerSpawn, ref Vector2 unitOffset)
	{
		// Get the centerpoint of our scene manager
		Vector3 launchPos = this.m_Transform.position;
		
		// Get a random point to launch 
		if(this.m_MeshRenderer != null)
			launchPos = new Vector3(Random.Range(this.m_MeshBounds.min.x, this.m_MeshBounds.max.x), Random.Range(this.m_MeshBounds.min.y, this.m_MeshBounds.max.y), Random.Range(this.m_MeshBounds.min.z, this.m_MeshBounds.max.z));
		
		// Total vertical span of the line, e.g. 5 units with a y offset of 0.8 gives 4.0.
		float totalUnitsYOffset = Mathf.Abs(unitsPerSpawn * unitOffset.y);
		// A positive y offset means the line grows upward; otherwise it grows downward.
		bool reverseD = (unitOffset.y > 0);
		
		// Check if our total spawn i.e. units in Y axis will go out of the bounds
		// if so, reverse
		if(totalUnitsYOffset > CameraHelper.mScreenBounds3D.m_Bounds.size.y - (this.m_PrefabSize.y * 2.0f)) 
		{
			// The span is capped at the screen height minus two ship heights, and the per-unit
			// step is shrunk to fit, e.g. height 10, ship 1, 5 units gives span 8 and step 1.6.
			totalUnitsYOffset = CameraHelper.mScreenBounds3D.m_Bounds.size.y - (this.m_PrefabSize.y * 2.0f);
			unitOffset.y = totalUnitsYOffset / unitsPerSpawn;
			
			// reverse?
			if(!reverseD)
				unitOffset.y *= -1.0f;
		}
		
		// Clamping follows the first pooled ship's setting, so this assumes a non-empty pool.
		if(this.m_EnemyShips[0].m_SpriteBase != null)
		{
			if(this.m_EnemyShips[0].m_SpriteBase.m_IgnoreScreenBounds == false)
			{
				// Out of the screen? Clamp back inside
				if(reverseD && (launchPos.y + totalUnitsYOffset + this.m_PrefabSize.y > CameraHelper.mScreenBounds3D.m_Top))
				{
					// Pulls the start down so the top of the last ship in the line stays below the
					// top edge.
					launchPos.y = CameraHelper.mScreenBounds3D.m_Top - (totalUnitsYOffset + this.m_PrefabSize.y);
				}
				else if (!reverseD && (launchPos.y - Mathf.Abs(totalUnitsYOffset) - this.m_PrefabSize.y < CameraHelper.mScreenBounds3D.m_Bottom))
				{
					// Pushes the start up so the bottom of the last ship in the line stays above
					// the bottom edge.
					launchPos.y = CameraHelper.mScreenBounds3D.m_Bottom + totalUnitsYOffset + this.m_PrefabSize.y;
				}
			}
		}
		
		return launchPos;
	}
	
	/// <summary>
	/// Gets the position of us around the screen.
	/// </summary>
	/// <returns>
	/// The screen border position.
	/// </returns>
	Vector3 GetScreenBorderPosition()
	{
		Vector3 launchPos = Vector3.zero;
		// The integer Random.Range excludes its upper bound, so this yields 0 to 3 and the default
		// case is never reached.
		int launchDirection = (Random.Range(0, 4));
		
		// direction 0 == top, 1 == bottom, 2 == left, 3 == right
		switch (launchDirection) {
		case 0:
			launchPos.x = Random.Range(CameraHelper.mScreenBounds3D.m_Left, CameraHelper.mScreenBounds3D.m_Right);
			// Two ship heights past the edge, so the ship appears fully off screen.
			launchPos.y = CameraHelper.mScreenBounds3D.m_Top + (this.m_prefabBounds.size.y * 2.0f);
			break;
		case 1:
			launchPos.x = Random.Range(CameraHelper.mScreenBounds3D.m_Left, CameraHelper.mScreenBounds3D.m_Right);
			launchPos.y = CameraHelper.mScreenBounds3D.m_Bottom - (this.m_prefabBounds.size.y * 2.0f);
			break;
		case 2:
			launchPos.y = Random.Range(CameraHelper.mScreenBounds3D.m_Bottom, CameraHelper.mScreenBounds3D.m_Top);
			launchPos.x = CameraHelper.mScreenBounds3D.m_Left - (this.m_prefabBounds.size.x * 2.0f);
			break;
		case 3:
			launchPos.y = Random.Range (CameraHelper.mScreenBounds3D.m_Bottom, CameraHelper.mScreenBounds3D.m_Top);
			launchPos.x = CameraHelper.mScreenBounds3D.m_Right + (this.m_prefabBounds.size.x * 2.0f);
			break;
			default:
			break;
		}
		
		return launchPos;
	}

	
	bool IsLaunchPositionInBounds(Vector3 position) 
	{
		if(this.m_MeshRenderer != null)
		{
			// Only x and y are checked; z is ignored.
			if(position.x < this.m_MeshBounds.min.x || position.x > this.m_MeshBounds.max.x || 
				position.y < this.m_MeshBounds.min.y || position.y > this.m_MeshBounds.max.y) 
			{
				return false;
			}
		}
		
		return true;
	}
	
	bool IsLaunchPositionInBoundsY(Vector3 position) 
	{
		if(this.m_MeshRenderer != null)
		{
			// Unlike IsLaunchPositionInBounds, this keeps a full ship height of margin on both the
			// top and the bottom.
			if(position.y - this.m_PrefabSize.y < this.m_MeshBounds.min.y || position.y + this.m_PrefabSize.y > this.m_MeshBounds.max.y) 
			{
				return false;
			}
		}
		
		return true;
	}
	
	/*----------------------------------------
	 * AutoSpawn
	 * Try to automatically spawn enemy ships
	 * in the game loop, this is based on a
	 * time since last spawn Vs time next spawn
	 *---------------------------------------*/
	public void AutoSpawn() 
	{	
		// Check if the player is obviously around, and all the enemies have not been fetched from the collection
		if (LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn && PlayerShip.mSelf.m_IsAlive && AreAllShipsAvailable() && LevelManager.mSelf.IsMissionComplete == false)
		{	
			// Flipping the stored offset makes each new wave run in the opposite direction from
			// the last one.
			if(this.m_AlternateOffset)
				m_UnitOffset = m_UnitOffset * -1.0f;
			
			// A copy is used because GetLaunchPosition can shrink the offset through ref, and the
			// configured value must stay unchanged.
			Vector2 unitOffset = m_UnitOffset;
			
			// Get the first launch point
			Vector3 launchPos = GetLaunchPosition(this.m_UnitsPerSpawn, ref unitOffset);
			
			// for all "perSpawn" enemies, see which are fetched and fetch new enemies to spawn
			for(int i = 0; i < this.m_UnitsPerSpawn; i++)
			{
				for(int j = 0; j < this.m_EnemyShips.Length; j++)
				{
					// The first free ship in the pool is taken; if none is free, this unit is
					// skipped silently.
					if(this.m_EnemyShips[j].m_SpriteBase.m_Available)
					{
						// Each unit's spawn is delayed by i * gap, so the formation enters one
						// ship at a time.
						this.m_EnemyShips[j].Spawn(launchPos, i * this.m_UnitSpawnGap);
						this.m_LastSpawn = LevelManager.mSceneInfo.m_Time;
						break;
					}
				}
				
				// Offset for next spawn
				launchPos.x += unitOffset.x;
				launchPos.y += unitOffset.y;
				
				// Let's check if the spawn position is going to be out of bounds
				if(IsLaunchPositionInBounds(launchPos) == false)
				{
					// When the line runs out of bounds, a new start is chosen for the units still
					// left, and the step may be rescaled.
					launchPos = GetLaunchPosition(this.m_UnitsPerSpawn - i, ref unitOffset);
				}
			}
		}
	}
	
	// Manual activation of enemy ships
	public void ManualSpawn()
	{
		// Works like AutoSpawn but without the timer, player, full-pool or mission-state checks.
		if(this.m_AlternateOffset)
			m_UnitOffset = m_UnitOffset * -1.0f;
			
		Vector2 unitOffset = m_UnitOffset;
			
		// Get the first launch point
		Vector3 launchPos = GetLaunchPosition(this.m_UnitsPerSpawn, ref unitOffset);
			
		// for all "perSpawn" enemies, see which are fetched and fetch new enemies to spawn
		for(int i = 0; i < this.m_UnitsPerSpawn; i++)
		{
			for(int j = 0; j < this.m_EnemyShips.Length; j++)
			{
				if(this.m_EnemyShips[j].m_SpriteBase.m_Available)
				{
					this.m_EnemyShips[j].Spawn(launchPos, i * this.m_UnitSpawnGap);
					this.m_LastSpawn = LevelManager.mSceneInfo.m_Time;
					break;
				}
			}
				
			// Offset for next spawn
			launchPos.x += unitOffset.x;
			launchPos.y += unitOffset.y;
				
			// Let's check if the spawn position is going to be out of bounds
			if(IsLaunchPositionInBounds(launchPos) == false)
			{
				launchPos = GetLaunchPosition(this.m_UnitsPerSpawn - i, ref unitOffset);
			}
		}
	}
	
	// Manual activation of enemy ships
	public int ManualSpawn(int unitsToSpawn, float unitSpawnGap)
	{
		if(this.m_AlternateOffset)
			m_UnitOffset = m_UnitOffset * -1.0f;
		
		int totalSpawned = 0;
			
		Vector2 unitOffset = m_UnitOffset;
			
		// Get the first launch point
		Vector3 launchPos = GetLaunchPosition(unitsToSpawn, ref unitOffset);
			
		// for all "perSpawn" enemies, see which are fetched and fetch new enemies to spawn
		for(int i = 0; i < unitsToSpawn; i++)
		{
			for(int j = 0; j < this.m_EnemyShips.Length; j++)
			{
				if(this.m_EnemyShips[j].m_SpriteBase.m_Available)
				{
					this.m_EnemyShips[j].Spawn(launchPos, i * unitSpawnGap);
					this.m_LastSpawn = LevelManager.mSceneInfo.m_Time;
					// Only the ships actually taken from the pool are counted, so the result can
					// be less than unitsToSpawn.
					totalSpawned++;
					break;
				}
			}
				
			// Offset for next spawn
			launchPos.x += unitOffset.x;
			launchPos.y += unitOffset.y;
				
			// Let's check if the spawn position is going to be out of bounds
			if(IsLaunchPositionInBounds(launchPos) == false)
			{
				launchPos = GetLaunchPosition(unitsToSpawn - i, ref unitOffset);
			}
		}
		
		return totalSpawned;
	}	
	
	// Manual activation of enemy ships
	public int ManualSpawnAroundScreen(int unitsToSpawn, float unitSpawnGap)
	{	
		int totalSpawned = 0;
		
		// for all "perSpawn" enemies, see which are fetched and fetch new enemies to spawn
		for(int i = 0; i < unitsToSpawn; i++)
		{
			for(int j = 0; j < this.m_EnemyShips.Length; j++)
			{
				if(this.m_EnemyShips[j].m_SpriteBase.m_Available)
				{
					// Each ship gets its own random edge and position, so no formation is kept.
					this.m_EnemyShips[j].Spawn(GetScreenBorderPosition(), i * unitSpawnGap);
					this.m_LastSpawn = LevelManager.mSceneInfo.m_Time;
					totalSpawned++;
					break;
				}
			}	
		}
		
		return totalSpawned;
	}

	
	public bool AreAllShipsAvailable()
	{
		for(int j = 0; j < this.m_EnemyShips.Length; j++)
		{
			// Returns true only when the whole pool is idle; AutoSpawn waits for this before
			// starting a new wave.
			if(this.m_EnemyShips[j].m_SpriteBase.m_Available == false)
				return false;
		}
		
		return true;
	}
	
	void OnDisable()
	{
		// Stops any pending Invoke calls queued by this manager.
		CancelInvoke();
	}
}
