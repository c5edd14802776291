/*
 * Spawns a sequence of asteroids or mines through this object's child ProjectileManagers, one
 * trigger at a time. Awake sets every child manager to manual spawning and flattens the inspector
 * pattern list into one trigger array, each trigger with a random wait and scale. While not paused
 * or complete, Update calls UpdateIndexedPatternSpawn. That method spawns the current trigger
 * through one manager once the previous trigger's wait has passed on LevelManager's scene clock,
 * then picks a random manager for the next trigger. When the array runs out, the pattern is
 * flagged complete and OnPatternComplete fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatternSpawnManager : MonoBehaviour {
	
	/// <summary>
	/// One pending spawn: its base velocity and offset, the scale passed to ForceSpawn, and the
	/// wait after it before the next trigger may fire.
	/// </summary>
	private struct IndexedPatternSpawnTrigger
	{
		public Vector3 m_SpawnVelocity;
		public Vector3 m_SpawnOffset;
		public float m_SpawnDelay;
		public float m_SpawnScale;
		
		/// <summary>
		/// The shorter constructors default the offset to zero and the scale to 1.
		/// </summary>
		public IndexedPatternSpawnTrigger(Vector3 spawnVelocity, float spawnDelay)
		{
			m_SpawnOffset = Vector3.zero;
			m_SpawnVelocity = spawnVelocity;
			m_SpawnDelay = spawnDelay;
			m_SpawnScale = 1.0f;
		}
		
		public IndexedPatternSpawnTrigger(Vector3 spawnVelocity, Vector3 spawnOffset, float spawnDelay)
		{
			m_SpawnOffset = spawnOffset;
			m_SpawnVelocity = spawnVelocity;
			m_SpawnDelay = spawnDelay;
			m_SpawnScale = 1.0f;
		}
		
		public IndexedPatternSpawnTrigger(Vector3 spawnVelocity, float spawnDelay, float spawnScale)
		{
			m_SpawnOffset = Vector3.zero;
			m_SpawnVelocity = spawnVelocity;
			m_SpawnDelay = spawnDelay;
			m_SpawnScale = spawnScale;
		}
		
		public IndexedPatternSpawnTrigger(Vector3 spawnVelocity, Vector3 spawnOffset, float spawnDelay, float spawnScale)
		{
			m_SpawnOffset = spawnOffset;
			m_SpawnVelocity = spawnVelocity;
			m_SpawnDelay = spawnDelay;
			m_SpawnScale = spawnScale;
		}
	}
	
	public delegate void OnPatternComplete_EventHandler();
	/// <summary>
	/// Raised when the trigger array runs out, after the index has been reset to 0 and
	/// m_PatternComplete set.
	/// </summary>
	public event OnPatternComplete_EventHandler OnPatternComplete;
	
	public enum PatternSpawnType{
		Manual,
		Sequential,
		Simultaneous,
	}
	
	public enum SpawnCenter{
		BoundsCenter,
		BoundsRandom,
	}
	
	public enum Pattern{
		Asteroids1,
		Asteroids2,
		Asteroids3,
		Mines1,
		Mines2,
		Mines3,
		Mines4,
		Mines5,
		Mines6,
	}
	
	/// <summary>
	/// Sequential also waits for the chosen manager to report all projectiles available.
	/// Simultaneous spawns on time alone. Manual leaves all calls to UpdateIndexedPatternSpawn to
	/// other code.
	/// </summary>
	public PatternSpawnType m_PatternSpawnType = PatternSpawnType.Sequential;
	/// <summary>
	/// BoundsCenter adds the manager's position to the offset; BoundsRandom adds a launch position
	/// the manager picks for the spawn's scale.
	/// </summary>
	public SpawnCenter m_SpawnCenter;
	public Pattern[] m_Patterns;
	
	[HideInInspector()]
	private ProjectileManager[] m_ProjectileManagers;
	
	private IndexedPatternSpawnTrigger[] m_IndexedPatternSpawnTriggers;
	
	/// <summary>
	/// The index of the next trigger; it advances only when ForceSpawn succeeds.
	/// </summary>
	private int m_PatternSpawnIndex = 0;
	private float m_PatternLastSpawn = 0.0f;
	/// <summary>
	/// Both values start at 0, so the first trigger is due as soon as the scene time is 0 or more.
	/// </summary>
	private float m_PatternSpawnDelay = 0.0f;
	
	public bool m_PatternComplete = false;
	
	/// <summary>
	/// The manager for the next spawn; it starts at 0 and is redrawn after each successful spawn.
	/// </summary>
	private int m_mgrIndex;
	
	void Awake () {
		// GetComponentsInChildren also searches this object itself, so a manager placed here is
		// included.
		m_ProjectileManagers = GetComponentsInChildren<ProjectileManager>();
		
		if (m_ProjectileManagers != null)
		{
			foreach(ProjectileManager mgr in m_ProjectileManagers)
			{
				mgr.m_ManageSpawnType = ProjectileManager.ManageSpawnType.Manual;
			}
		}
		
		// Triggers are built only here, so their random waits and scales stay the same across
		// ResetAll. Only the jitter added at spawn time is redrawn for each spawn.
		m_IndexedPatternSpawnTriggers = GetIndexedPatterns(m_Patterns);
	}
	
	void Start () {
		ScrollingBackground.mAcceleration = 0.1f;
		BackgroundSprite.mAcceleration = 0.2f;
		// m_PatternComplete is public and serialized, so clearing it here keeps an inspector value
		// from stopping spawns.
		m_PatternComplete = false;
	}
	
	/// <summary>
	/// Patterns are concatenated in list order: {Asteroids1, Mines1} yields 15 asteroid triggers,
	/// then 30 mine triggers, 45 in all. Later patterns of each kind give more triggers and mostly
	/// shorter minimum waits.
	/// </summary>
	static IndexedPatternSpawnTrigger[] GetIndexedPatterns (Pattern[] patterns) {
		List<IndexedPatternSpawnTrigger> newTriggers = new List<IndexedPatternSpawnTrigger>();
		
		for (int i = 0; i < patterns.Length; i++)
		{
			switch (patterns[i])
			{
				
			case Pattern.Asteroids1:
				for (int j = 0; j < 15; j++)
				{
					// Every pattern drifts at -0.1 on x. The delay stored here is the wait before
					// the next spawn.
					newTriggers.Add(new IndexedPatternSpawnTrigger(new Vector3(-0.1f, 0, 0), Random.Range(0.25f, 6.0f), Random.Range(0.6f, 1.2f)));
				}
				break;
			
			case Pattern.Asteroids2:
				for (int j = 0; j < 20; j++)
				{
					newTriggers.Add(new IndexedPatternSpawnTrigger(new Vector3(-0.1f, 0, 0), Random.Range(0.15f, 6.0f), Random.Range(0.6f, 1.2f)));
				}
				break;
				
			case Pattern.Asteroids3:
				for (int j = 0; j < 25; j++)
				{
					newTriggers.Add(new IndexedPatternSpawnTrigger(new Vector3(-0.1f, 0, 0), Random.Range(0.1f, 5.0f), Random.Range(0.6f, 1.35f)));
				}
				break;
				
			case Pattern.Mines1:
				for (int j = 0; j < 30; j++)
				{
					newTriggers.Add(new IndexedPatternSpawnTrigger(new Vector3(-0.1f, 0, 0), Random.Range(0.2f, 6.0f), Random.Range(0.6f, 1.2f)));
				}
				break;
				
			case Pattern.Mines2:
				for (int j = 0; j < 40; j++)
				{
					newTriggers.Add(new IndexedPatternSpawnTrigger(new Vector3(-0.1f, 0, 0), Random.Range(0.18f, 6.0f), Random.Range(0.6f, 1.2f)));
				}
				break;
				
			case Pattern.Mines3:
				for (int j = 0; j < 50; j++)
				{
					newTriggers.Add(new IndexedPatternSpawnTrigger(new Vector3(-0.1f, 0, 0), Random.Range(0.15f, 6.0f), Random.Range(0.6f, 1.2f)));
				}
				break;
				
			case Pattern.Mines4:
				for (int j = 0; j < 60; j++)
				{
					newTriggers.Add(new IndexedPatternSpawnTrigger(new Vector3(-0.1f, 0, 0), Random.Range(0.12f, 6.0f), Random.Range(0.6f, 1.2f)));
				}
				break;
				
			case Pattern.Mines5:
				for (int j = 0; j < 70; j++)
				{
					newTriggers.Add(new IndexedPatternSpawnTrigger(new Vector3(-0.1f, 0, 0), Random.Range(0.1f, 5.0f), Random.Range(0.6f, 1.2f)));
				}
				break;
				
			case Pattern.Mines6:
				for (int j = 0; j < 80; j++)
				{
					newTriggers.Add(new IndexedPatternSpawnTrigger(new Vector3(-0.1f, 0, 0), Random.Range(0.08f, 4.0f), Random.Range(0.6f, 1.2f)));
				}
				break;	
				
			default:
				// Reached only by a value outside the listed patterns; that entry adds no
				// triggers.
				Debug.LogError("Missing implementation for patterns[i] " + patterns[i].ToString());
				break;
			}
		}
		
		return newTriggers.ToArray();
	}
	
	private bool GetNextIndexedPatternSpawnValues(out Vector3 offset, out Vector3 velocity, out float scale)
	{
		offset = Vector3.zero;
		velocity = Vector3.zero;
		// On failure scale stays 0, and the caller spawns nothing.
		scale = 0.0f;
		
		// Reading a trigger does not advance the index, so a spawn that ForceSpawn refuses retries
		// the same trigger.
		if (m_PatternSpawnIndex < m_IndexedPatternSpawnTriggers.Length)
		{
			// m_PatternSpawnDelay now holds this trigger's wait. The time check in
			// UpdateIndexedPatternSpawn applies that wait after this spawn.
			m_PatternSpawnDelay = m_IndexedPatternSpawnTriggers[m_PatternSpawnIndex].m_SpawnDelay;
			// Each spawn gets fresh vertical jitter: up to 2 units of offset and 0.01 of velocity
			// in either direction.
			offset = m_IndexedPatternSpawnTriggers[m_PatternSpawnIndex].m_SpawnOffset + new Vector3 (0, Random.Range(-2.0f, 2.0f), 0);
			velocity = m_IndexedPatternSpawnTriggers[m_PatternSpawnIndex].m_SpawnVelocity + new Vector3 (0, Random.Range(-0.01f, 0.01f), 0);
			scale = m_IndexedPatternSpawnTriggers[m_PatternSpawnIndex].m_SpawnScale;
			return true;
		}
		else
		{
			// Resetting the index lets the whole array run again once m_PatternComplete is
			// cleared.
			m_PatternSpawnIndex = 0;
			m_PatternComplete = true;
			
			//call the completed event handler
			if(OnPatternComplete != null)
			{
				OnPatternComplete();
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Spawns at most one trigger per call, and only once m_PatternSpawnDelay seconds of scene time
	/// have passed since m_PatternLastSpawn. A last spawn at 10.0 with a wait of 2.5 makes the next
	/// trigger due at 12.5. mgrIndex must be a valid index into m_ProjectileManagers.
	/// </summary>
	public void UpdateIndexedPatternSpawn(int mgrIndex)
	{
		//check to see if the delay for the next asteroid has passed
		
		if (m_PatternLastSpawn + m_PatternSpawnDelay <= LevelManager.mSceneInfo.m_Time)
		{
			Vector3 spawnOffset;
			Vector3 spawnVelocity;
			float spawnScale = 0.0f;
			
			// The call that completes the pattern spawns nothing.
			if (!GetNextIndexedPatternSpawnValues (out spawnOffset, out spawnVelocity, out spawnScale))
				return;
			
			switch (m_SpawnCenter)
			{
				case SpawnCenter.BoundsCenter:
					// The trigger offset and jitter are applied around the manager's own position.
					spawnOffset += m_ProjectileManagers[mgrIndex].m_Transform.position;
					break;
					
				case SpawnCenter.BoundsRandom:
					spawnOffset += m_ProjectileManagers[mgrIndex].GetLaunchPosition(spawnScale);
					break;
			}
			
			// Velocity grows with scene time: at m_Time 50 it is multiplied by 1.5, at 100 by 2.
			// If ForceSpawn returns false, nothing advances and the timer is not restarted.
			if(m_ProjectileManagers[mgrIndex].ForceSpawn(spawnVelocity * (1.0f + LevelManager.mSceneInfo.m_Time * 0.01f), spawnOffset, spawnScale))
			{
				m_PatternSpawnIndex++;
				m_PatternLastSpawn = LevelManager.mSceneInfo.m_Time;
				
				//only set a new manager for the next spawn if their are more than 1 projectile managers
				if(m_ProjectileManagers.Length > 1)
				{
					// Random.Range with int bounds excludes the upper bound, so any index from 0
					// to Length-1 can come up, including the same manager again.
					m_mgrIndex = Random.Range(0, m_ProjectileManagers.Length);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		// Once the pattern is complete, nothing spawns until ResetAll or OnDisable clears the
		// flag.
		if (PauseButton.mGamePaused || m_PatternComplete)
		{
			return;
		}
		
		switch (m_PatternSpawnType)
		{
			// The scene-time check in UpdateIndexedPatternSpawn applies here as well as this
			// availability check.
			case PatternSpawnType.Sequential:
				//check to see if this manager has all projectiles available
				if (m_ProjectileManagers[m_mgrIndex].AreAllProjectilesAvailable())
				{
					UpdateIndexedPatternSpawn(m_mgrIndex);
				}
				break;
			
			case PatternSpawnType.Simultaneous:
				UpdateIndexedPatternSpawn(m_mgrIndex);
				break;
				
			case PatternSpawnType.Manual:
				//nothing to do...
				break;
		}
	}
	
	/// <summary>
	/// True only if every child manager reports all projectiles available; also true when there are
	/// no managers.
	/// </summary>
	public bool AreAllProjectilesAvailable()
	{
		for (int i = 0; i < m_ProjectileManagers.Length; i++)
		{
			if(!m_ProjectileManagers[i].AreAllProjectilesAvailable())
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Restarts the pattern from its first trigger and calls ResetAll on each child manager.
	/// </summary>
	public void ResetAll()
	{
		for (int i = 0; i < m_ProjectileManagers.Length; i++)
		{
			m_ProjectileManagers[i].ResetAll();
		}
		
		m_PatternSpawnIndex = 0;
		m_PatternSpawnDelay = 0.0f;
		m_PatternComplete = false;
		// The wait is now 0, so the first trigger is due as soon as the next call to
		// UpdateIndexedPatternSpawn.
		m_PatternLastSpawn = LevelManager.mSceneInfo.m_Time;
	}
	
	/// <summary>
	/// Resets the position in the pattern, but leaves m_PatternLastSpawn and the child managers
	/// unchanged.
	/// </summary>
	void OnDisable(){
		m_PatternSpawnIndex = 0;
		m_PatternSpawnDelay = 0.0f;
		m_PatternComplete = false;
		
		//this is in case the level is returned to the level select page while spawning projectiles
		CancelInvoke();
	}
}
