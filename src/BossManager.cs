/*
 * Keeps a fixed pool of boss ships, created inactive in Awake, and spawns free ones at a random
 * point inside this object's mesh bounds. Spawning happens either on a timer in Update (Automatic)
 * or through ManualSpawn. The timer runs on LevelManager scene time: ResetAutoSpawn records the
 * start time and draws a random delay, and Update calls AutoSpawn once that delay has passed.
 * GetBossManagerForMission maps a mission to a numbered prefab under Resources and instantiates
 * it. The health properties add up pooled ships whose SpriteBase is enabled.
 */
using UnityEngine;

public class BossManager : MonoBehaviour {
	public enum SpawnType { Automatic, Manual };
	
	public EnemyBossShip m_EnemyBossShipPrefab;
	public int m_TotalEnemies;
	public float m_UnitSpawnGap;
	public Vector2 m_UnitOffset;
	private float m_LastSpawn;
	private MeshRenderer m_MeshRenderer;
	private float m_SpawnTime;
	[HideInInspector]
	public EnemyBossShip[] m_EnemyBossShips;
	public SpawnType m_SpawnType = SpawnType.Manual;
	public int m_UnitsPerSpawn = 1;
	public float m_minSpawnTime = 1f;
	public float m_maxSpawnTime = 2f;
	
	void Awake()
	{
		m_MeshRenderer = GetComponent<MeshRenderer>();		
	// The pool size is fixed here, so changing m_TotalEnemies after Awake does not resize it.
	m_EnemyBossShips = new EnemyBossShip[m_TotalEnemies];
		for(int index = 0; index < m_TotalEnemies; index++)
		{
			m_EnemyBossShips[index] = (EnemyBossShip)Instantiate(m_EnemyBossShipPrefab);
			m_EnemyBossShips[index].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Only the eight listed missions have a boss and all others return null; for example Mission12
	/// gives index 2 and loads "BossManagers/PF_BossManager2".
	/// </summary>
	public static BossManager GetBossManagerForMission(MissionMap.Missions mission){
		int bossIndex = 0;
		switch(mission) {
		case MissionMap.Missions.Mission6:
			bossIndex = 1;
			break;
		case MissionMap.Missions.Mission12:
			bossIndex = 2;
			break;
		case MissionMap.Missions.Mission18:
			bossIndex = 3;
			break;
		case MissionMap.Missions.Mission24:
			bossIndex = 4;
			break;
		case MissionMap.Missions.Mission30:
			bossIndex = 5;
			break;
		case MissionMap.Missions.Mission36:
			bossIndex = 6;
			break;
		case MissionMap.Missions.Mission42:
			bossIndex = 7;
			break;
		case MissionMap.Missions.Mission48:
			bossIndex = 8;
			break;
		default:
			return null;
		}
		return Instantiate(LoadBossManagerPrefab(bossIndex)).GetComponent<BossManager>();
	}

	private static GameObject LoadBossManagerPrefab(int index){
		string path = "BossManagers/PF_BossManager" + index;
		return Resources.Load(path,typeof(GameObject)) as GameObject;
	}
	
	void Start () {
		ResetAutoSpawn();
	}
	
	/// <summary>
	/// Only Automatic mode sets the timer, so in Manual mode m_SpawnTime stays at its default of
	/// zero.
	/// </summary>
	void ResetAutoSpawn()
	{
		if(m_SpawnType == SpawnType.Automatic)
		{
			m_LastSpawn = LevelManager.mSceneInfo.m_Time;
			m_SpawnTime = Random.Range(m_minSpawnTime, m_maxSpawnTime);
		}
	}
	
	/// <summary>
	/// Only top-level ships are counted here, while the percentage property also counts their
	/// children.
	/// </summary>
	public int TotalCurrentBosssHealth{
		get{
			int totalEnemyHealth = 0;
			for(int index = 0; index < m_EnemyBossShips.Length; index++)
			{
				if(m_EnemyBossShips[index].m_SpriteBase.enabled)
				{
					totalEnemyHealth += m_EnemyBossShips[index].m_SpriteBase.m_Health;
				}
			}
			return totalEnemyHealth;
		}
	}
	
	/// <summary>
	/// Child health counts only under an enabled parent; for example a ship at 30/50 with one child
	/// at 10/50 gives 40/100 = 0.4. The result is 0 when nothing is enabled or the total health is
	/// zero.
	/// </summary>
	public float TotalCurrentBossHealthPercentage{
		get{
			int totalEnemyHealth = 0;
			int maxEnemyHealth = 0;
			for(int index = 0; index < m_EnemyBossShips.Length; index++)
			{
				if(m_EnemyBossShips[index].m_SpriteBase.enabled)
				{
					totalEnemyHealth += m_EnemyBossShips[index].m_SpriteBase.m_Health;
					maxEnemyHealth += m_EnemyBossShips[index].m_SpriteBase.m_MaxHealth;
					for(int childIndex = 0; childIndex < m_EnemyBossShips[index].m_EnemyShipChildren.Length; childIndex++)
					{
						if(m_EnemyBossShips[index].m_EnemyShipChildren[childIndex].m_SpriteBase.enabled)
						{
							totalEnemyHealth += m_EnemyBossShips[index].m_EnemyShipChildren[childIndex].m_SpriteBase.m_Health;
							maxEnemyHealth += m_EnemyBossShips[index].m_EnemyShipChildren[childIndex].m_SpriteBase.m_MaxHealth;
						}
					}
				}
			}
			if(totalEnemyHealth > 0 && maxEnemyHealth > 0){
				return (float)totalEnemyHealth / (float)maxEnemyHealth;
			}else{
				return 0.0f;
			}
		}
	}
	
	/// <summary>
	/// Each ship is killed and reset before the spawn timer restarts from the current scene time.
	/// </summary>
	public void ResetAll()
	{
		foreach(EnemyBossShip boss in m_EnemyBossShips)
		{
			boss.m_SpriteBase.Kill();
			boss.ResetAll();
		}
		ResetAutoSpawn();
	}
	
	public static int mActiveMiniBosses = 0;

	public void PauseAnimations()
	{
		foreach(EnemyBossShip boss in m_EnemyBossShips)
		{
			if(boss.gameObject.active)
			{
				boss.PauseAnimation();
			}
		}
	}
	
	public void ResumeAnimations()
	{
		foreach(EnemyBossShip boss in m_EnemyBossShips)
		{
			if(boss.gameObject.active)
			{
				boss.ResumeAnimation();
			}
		}
	}
	
	void Update () {
		if(PauseButton.mGamePaused)
			return;
		
		// ResetAutoSpawn runs even when AutoSpawn's guards block a spawn, so a blocked attempt
		// waits a fresh random delay before the next try.
		if(m_SpawnType == SpawnType.Automatic && LevelManager.mSceneInfo.m_Time > (m_SpawnTime + m_LastSpawn))
		{
			AutoSpawn();
			ResetAutoSpawn();
		}
	}
	
	/// <summary>
	/// Without a MeshRenderer, every spawn uses this object's position.
	/// </summary>
	Vector3 GetLaunchPosition()
	{
		Vector3 launchPosition = transform.position;
		if(m_MeshRenderer != null)
		{
		launchPosition = new Vector3(Random.Range(m_MeshRenderer.bounds.min.x, m_MeshRenderer.bounds.max.x),
				Random.Range(m_MeshRenderer.bounds.min.y, m_MeshRenderer.bounds.max.y),
				Random.Range(m_MeshRenderer.bounds.min.z, m_MeshRenderer.bounds.max.z));
		}
		return launchPosition;
	}
	
	public void AutoSpawn()
	{
		// A wave starts only when every pooled ship is available (none of this manager's bosses is
		// out), the player is alive and the mission is not complete.
		if(LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn && PlayerShip.mSelf.m_IsAlive && AreAllShipsAvailable() && !LevelManager.mSelf.IsMissionComplete)
		{
			Vector3 launchPosition = GetLaunchPosition();
			// Each unit takes the first free ship, delayed by unitIndex times the gap (3 units
			// with a 0.5 gap give 0, 0.5 and 1.0). The position shifts by m_UnitOffset even when
			// no ship was free.
			for(int unitIndex = 0; unitIndex < m_UnitsPerSpawn; unitIndex++)
			{
				//If a ship is free, spawn it
				foreach(EnemyBossShip ebsa in m_EnemyBossShips)
				{
					if(ebsa.m_SpriteBase.m_Available)
					{
						ebsa.Spawn(launchPosition, unitIndex * m_UnitSpawnGap);
						m_LastSpawn = LevelManager.mSceneInfo.m_Time;
						break;
					}
				}
				launchPosition.x += m_UnitOffset.x;
				launchPosition.y += m_UnitOffset.y;
			}
		}
	}
	
	/// <summary>
	/// This has none of AutoSpawn's guards, so units beyond the number of free ships spawn nothing.
	/// </summary>
	public void ManualSpawn()
	{
		Vector3 launchPosition = GetLaunchPosition();
		for(int unitIndex = 0; unitIndex < m_UnitsPerSpawn; unitIndex++)
		{
			//If a ship is free, spawn it
			foreach(EnemyBossShip ebsa in m_EnemyBossShips)
			{
				if(ebsa.m_SpriteBase.m_Available)
				{
					ebsa.Spawn(launchPosition, unitIndex * m_UnitSpawnGap);
					m_LastSpawn = LevelManager.mSceneInfo.m_Time;
					break;
				}
			}
			launchPosition.x += m_UnitOffset.x;
			launchPosition.y += m_UnitOffset.y;
		}
	}
	
	/// <summary>
	/// An empty pool counts as all available.
	/// </summary>
	public bool AreAllShipsAvailable()
	{
		for (int a = 0; a < m_EnemyBossShips.Length;a++)
		{
			if(!m_EnemyBossShips[a].m_SpriteBase.m_Available)
			{
				return false;
			}
		}
		return true;
	}
	
	void OnDisable()
	{
		// Stops any Invoke calls scheduled on this component.
		CancelInvoke();
	}
	
}
