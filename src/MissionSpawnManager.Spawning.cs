/*
 * Turns a mission's list of spawn triggers into enemies on screen over time. CreateEnemies and
 * CreateEnemyShipGroups instantiate one manager prefab per enemy type or ship group that the
 * triggers name, and CreateBosses hooks kill and detonate handlers onto the mission's boss ships.
 * Initialize rewinds the shared spawn state in LevelManager.mSceneInfo. UpdateSpawn then walks the
 * triggers in order, waiting each trigger's delay after it fires and holding the timer while ships
 * are still out. The managers must exist before UpdateSpawn reaches a trigger, since it indexes
 * the manager arrays directly.
 */
using UnityEngine;

public partial class MissionSpawnManager : MonoBehaviour {

	/// <summary>
	/// Each value's int is the index into m_EnemyManagers and m_InitializedEnemyManagers, and its
	/// name forms the prefab path in LoadEnemyManagerPrefab, so renaming a value means renaming its
	/// prefab. Length also marks ship group triggers as having no enemy type.
	/// </summary>
	public enum EnemyType
	{
		SnakeDrone_Unarmed, 
		BreakAwaySnakeDrone_Unarmed,
		MinerDrone,
		SpiralDrone,
		SeekerDrone_Unarmed,
		PurpleSaucer, 
		KamikazeSeeker_Unarmed,
		CyclingMiner,
		BlueSeeker,
		MagnetMiner,
		SnakeSeekerSpreads,
		CyclingMagnetMiner,
		LaserSpiral, 
		HomingGlider,
		CyclingLaserBurstMiner,
		KamikazeBurstSeeker, 
		LaserSeeker, 
		SeekerMineMiner, 
		GreenSatellite,
		SwoopingRepeater, 
		WaypointCrateDropper,
		WaypointSpiral_GreenBullet,
		KamikazeSeeker_ChildSpawner, 
		BreakAwaySnakeDrone_GreenSpreadBullet, 
		SpiralDrone_PlasmaPulse, 
		Cycling_PlasmaSpread, 
		WaypointSpiralDrone_PhotonLaserAlternator, 
		SeekerDrone_PhotonLaser, 
		WaypointStrafer_PhotonLaserAlternator,
		SeekerTurret_PhotonLaser, 
		WaypointStrafer_PhotonLaser, 
		WaypointSpiralDrone_SpreadHoming, 
		SideSwitcher_PlasmaAlternator, 
		WaypointStrafer_PlasmaSpreadHoming, 
		WaypointPerimeterNavigatorTurret_PhotonLasers_Outside, 
		WaypointPerimeterNavigatorTurret_PhotonLasers_Inside, 
		Cycling_PlasmaSpreadHoming , 
		Cycling_DrillChildSpawner, 
		Cycling_PhotonLaserAlternator, 
		/// <summary>
		/// Length stays last so its value equals the number of enemy types before it.
		/// </summary>
		Length
	};

	public enum MissionType {HenchmenBattle, Sequence, BossBattle};
	public static MissionType CurrentMissionType {
		get {
			return GetMissionType(mCurrentMission);
		}
	}

	/// <summary>
	/// Every sixth mission from 3 (3, 9, … 45) is a sequence and every sixth from 6 (6, 12, … 48) a
	/// boss battle; any other mission, such as Mission10, falls to the default henchmen battle.
	/// </summary>
	public static MissionType GetMissionType(MissionMap.Missions mission) {
		switch (mission) {
		case MissionMap.Missions.Mission45:
		case MissionMap.Missions.Mission39:
		case MissionMap.Missions.Mission33:
		case MissionMap.Missions.Mission27:
		case MissionMap.Missions.Mission21:
		case MissionMap.Missions.Mission15:
		case MissionMap.Missions.Mission9:
		case MissionMap.Missions.Mission3:
			return MissionType.Sequence;
		case MissionMap.Missions.Mission48:
		case MissionMap.Missions.Mission42:
		case MissionMap.Missions.Mission36:
		case MissionMap.Missions.Mission30:
		case MissionMap.Missions.Mission24:
		case MissionMap.Missions.Mission18:
		case MissionMap.Missions.Mission12:
		case MissionMap.Missions.Mission6:
			return MissionType.BossBattle;
		default:
			return MissionType.HenchmenBattle;
		}
	}
	
	public enum TriggerType {Sequential, Simultaneous, ShipGroup, Pause, Time};
	public enum SpawnSide {RightSide, RandomSide};
	/// <summary>
	/// Length is not a group; the enemy-type constructors store it to mark a trigger as not a ship
	/// group.
	/// </summary>
	public enum ShipGroupType { LightningBridgers, Length };
	
	/// <summary>
	/// One step of a mission's spawn list: which enemy type or ship group to spawn, how many, how
	/// long to wait before the next step, and whether the list should halt once every enemy manager
	/// reports all ships available.
	/// </summary>
	public class SpawnTrigger {
		public EnemyType m_EnemyType;
		public ShipGroupType m_ShipGroupType;
		public TriggerType m_TriggerType;
		/// <summary>
		/// Gap before the following trigger: UpdateSpawn copies it into m_EnemySpawnWait when this
		/// trigger fires and times the next one from that moment.
		/// </summary>
		public float m_SpawnDelay;
		public bool m_EndCheckpoint;
		public int m_UnitsToSpawn;

		/// <summary>
		/// A ship group trigger spawns one group; the enemy type is set to Length because no enemy
		/// manager is used.
		/// </summary>
		public SpawnTrigger(ShipGroupType shipGroupType, float spawnDelay) {
			m_ShipGroupType = shipGroupType;
			m_TriggerType = TriggerType.ShipGroup;
			m_EnemyType = EnemyType.Length;
			m_UnitsToSpawn = 1;
			m_SpawnDelay = spawnDelay;
			m_EndCheckpoint = false;
		}
		
		/// <summary>
		/// The shorter constructors leave the delay at 0, so the next trigger is due on the
		/// following UpdateSpawn unless a block holds it.
		/// </summary>
		public SpawnTrigger(EnemyType enemyType, TriggerType triggerType) {
			m_ShipGroupType = ShipGroupType.Length;
			m_EnemyType = enemyType;
			m_TriggerType = triggerType;
			m_UnitsToSpawn = 1;
			m_SpawnDelay = 0;
			m_EndCheckpoint = false;
		}
		
		public SpawnTrigger(EnemyType enemyType, TriggerType triggerType, int unitsToSpawn) {
			m_ShipGroupType = ShipGroupType.Length;
			m_EnemyType = enemyType;
			m_TriggerType = triggerType;
			m_UnitsToSpawn = unitsToSpawn;
			m_SpawnDelay = 0;
			m_EndCheckpoint = false;
		}
		
		public SpawnTrigger(EnemyType enemyType, TriggerType triggerType, int unitsToSpawn, float nextSpawn) {
			m_ShipGroupType = ShipGroupType.Length;
			m_EnemyType = enemyType;
			m_TriggerType = triggerType;
			m_UnitsToSpawn = unitsToSpawn;
			m_SpawnDelay = nextSpawn;
			m_EndCheckpoint = false;
		}
		
		public SpawnTrigger(EnemyType enemyType, TriggerType triggerType, int unitsToSpawn, float nextSpawn, bool endCheckpoint) {
			m_ShipGroupType = ShipGroupType.Length;
			m_EnemyType = enemyType;
			m_TriggerType = triggerType;
			m_UnitsToSpawn = unitsToSpawn;
			m_SpawnDelay = nextSpawn;
			m_EndCheckpoint = endCheckpoint;
		}
		
		/// <summary>
		/// Spacing handed to the enemy manager's ManualSpawn or ManualSpawnAroundScreen between the
		/// units of one trigger; Length and any type without a case get 0.25.
		/// </summary>
		public float UnitSpawnGap {
			get {
				switch (m_EnemyType) {
				case EnemyType.SnakeDrone_Unarmed:
					return 0.25f;
				case EnemyType.BreakAwaySnakeDrone_Unarmed:
					return 0.25f;
				case EnemyType.MinerDrone:
					return 1f;
				case EnemyType.SpiralDrone:
					return 1f;
				case EnemyType.SeekerDrone_Unarmed:
					return 0.5f;
				case EnemyType.PurpleSaucer:
					return 0.5f;
				case EnemyType.KamikazeSeeker_Unarmed:
					return 0.25f;
				case EnemyType.CyclingMiner:
					return 0.5f;
				case EnemyType.BlueSeeker:
					return 0.25f;
				case EnemyType.MagnetMiner:
					return 0.25f;
				case EnemyType.SnakeSeekerSpreads:
					return 0.25f;
				case EnemyType.CyclingMagnetMiner:
					return 0.5f;
				case EnemyType.LaserSpiral:
					return 2f;
				case EnemyType.HomingGlider:
					return 0.25f;
				case EnemyType.CyclingLaserBurstMiner:
					return 0.5f;
				case EnemyType.KamikazeBurstSeeker:
					return 0.25f;
				case EnemyType.LaserSeeker:
					return 2f;
				case EnemyType.SeekerMineMiner:
					return 0.5f;
				case EnemyType.GreenSatellite:
					return 1.5f;
				case EnemyType.SwoopingRepeater:
					return 2f;
				case EnemyType.WaypointCrateDropper:
					return 2f;
				case EnemyType.WaypointSpiral_GreenBullet:
					return 1.5f;
				case EnemyType.KamikazeSeeker_ChildSpawner:
					return 0.5f;
				case EnemyType.BreakAwaySnakeDrone_GreenSpreadBullet:
					return 0.5f;
				case EnemyType.SpiralDrone_PlasmaPulse:
					return 0.25f;
				case EnemyType.Cycling_PlasmaSpread:
					return 0.25f;
				case EnemyType.WaypointSpiralDrone_PhotonLaserAlternator:
					return 1.5f;
				case EnemyType.SeekerDrone_PhotonLaser:
					return 0.25f;
				case EnemyType.WaypointStrafer_PhotonLaserAlternator:
					return 0.25f;
					
				case EnemyType.SeekerTurret_PhotonLaser:
					return 0.25f;
				case EnemyType.WaypointStrafer_PhotonLaser:
					return 1.5f;
				case EnemyType.WaypointSpiralDrone_SpreadHoming:
					return 1f;
				case EnemyType.SideSwitcher_PlasmaAlternator:
					return 0.25f;
				case EnemyType.WaypointStrafer_PlasmaSpreadHoming:
					return 1.5f;
					
				case EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Outside:
					return 1.5f;
				case EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Inside:
					return 1.5f;
				case EnemyType.Cycling_PlasmaSpreadHoming:
					return 0.5f;
				case EnemyType.Cycling_DrillChildSpawner:
					return 0.5f;
				case EnemyType.Cycling_PhotonLaserAlternator:
					return 0.5f;
					
				default:
					return 0.25f;
				}
			}
		}
		
		/// <summary>
		/// Per-type figure from the same kind of table, 3 for types without a case, such as Length.
		/// </summary>
		public float UnitExpectedDuration {
			get {
				switch (m_EnemyType) {
				case EnemyType.SnakeDrone_Unarmed:
					return 3f;
				case EnemyType.BreakAwaySnakeDrone_Unarmed:
					return 4f;
				case EnemyType.MinerDrone:
					return 5.0f;
				case EnemyType.SpiralDrone:
					return 4f;
				case EnemyType.SeekerDrone_Unarmed:
					return 5f;
				case EnemyType.PurpleSaucer:
					return 4f;
				case EnemyType.KamikazeSeeker_Unarmed:
					return 3f;
				case EnemyType.CyclingMiner:
					return 6f;
				case EnemyType.BlueSeeker:
					return 5f;
				case EnemyType.MagnetMiner:
					return 5.0f;
				case EnemyType.SnakeSeekerSpreads:
					return 5f;
				case EnemyType.CyclingMagnetMiner:
					return 7f;
				case EnemyType.LaserSpiral:
					return 6f;
				case EnemyType.HomingGlider:
					return 5.0f;
				case EnemyType.CyclingLaserBurstMiner:
					return 7f;
				case EnemyType.KamikazeBurstSeeker:
					return 6f;
				case EnemyType.LaserSeeker:
					return 6f;
				case EnemyType.SeekerMineMiner:
					return 7f;
				case EnemyType.GreenSatellite:
					return 6f;
				case EnemyType.SwoopingRepeater:
					return 5.0f;
				case EnemyType.WaypointCrateDropper:
					return 2f;
				case EnemyType.WaypointSpiral_GreenBullet:
					return 4f;
				case EnemyType.KamikazeSeeker_ChildSpawner:
					return 3f;
				case EnemyType.BreakAwaySnakeDrone_GreenSpreadBullet:
					return 2f;
				case EnemyType.SpiralDrone_PlasmaPulse:
					return 2f;
				case EnemyType.SeekerDrone_PhotonLaser:
					return 5f;
				case EnemyType.SeekerTurret_PhotonLaser:
					return 5f;
				case EnemyType.SideSwitcher_PlasmaAlternator:
					return 5f;
				case EnemyType.WaypointStrafer_PhotonLaser:
					return 5f;
				case EnemyType.WaypointSpiralDrone_SpreadHoming:
					return 5f;
				case EnemyType.WaypointStrafer_PhotonLaserAlternator:
					return 5f;
				case EnemyType.WaypointStrafer_PlasmaSpreadHoming:
					return 5f;
				case EnemyType.WaypointSpiralDrone_PhotonLaserAlternator:
					return 5f;
				case EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Outside:
					return 5f;
				case EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Inside:
					return 5f;
				case EnemyType.Cycling_PlasmaSpread:
					return 5f;
				case EnemyType.Cycling_PlasmaSpreadHoming:
					return 5f;
				case EnemyType.Cycling_DrillChildSpawner:
					return 3f;
				case EnemyType.Cycling_PhotonLaserAlternator:
					return 5f;
				default:
					return 3f;
				}
			}
		}
		
		/// <summary>
		/// The listed types spawn through ManualSpawnAroundScreen; every other type, Length
		/// included, uses ManualSpawn from the right side.
		/// </summary>
		public SpawnSide Side {
			get {
				switch (m_EnemyType) {
				case EnemyType.MinerDrone: 
				case EnemyType.KamikazeSeeker_Unarmed:
				case EnemyType.BlueSeeker:
				case EnemyType.MagnetMiner:
				case EnemyType.HomingGlider:
				case EnemyType.KamikazeBurstSeeker:
				case EnemyType.LaserSeeker:
				case EnemyType.SeekerMineMiner:
				case EnemyType.SwoopingRepeater:
				case EnemyType.WaypointCrateDropper:
				case EnemyType.KamikazeSeeker_ChildSpawner:
				case EnemyType.WaypointSpiralDrone_PhotonLaserAlternator:
				case EnemyType.SeekerDrone_PhotonLaser:
				case EnemyType.WaypointStrafer_PhotonLaserAlternator:
				
				case EnemyType.SeekerTurret_PhotonLaser:
				case EnemyType.WaypointSpiralDrone_SpreadHoming:
				case EnemyType.SideSwitcher_PlasmaAlternator:
					
				case EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Outside:
				case EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Inside:
					return SpawnSide.RandomSide;
				default:
					return SpawnSide.RightSide;
				}
			}
		}
		
	}


	/// <summary>
	/// The crate dropper manager is made first whenever the array has any slots, whether or not a
	/// trigger names it. Ship group and pause triggers are skipped because UpdateSpawn spawns no
	/// enemy-manager units for them.
	/// </summary>
	void CreateEnemies() 
	{
		int totalPoints = 0;
		
		//crate spawner
		if (m_EnemyManagers.Length > 0) {
			m_EnemyManagers[(int)EnemyType.WaypointCrateDropper] = Instantiate(LoadEnemyManagerPrefab(EnemyType.WaypointCrateDropper)).GetComponent<EnemyManager>();
			m_InitializedEnemyManagers[(int)EnemyType.WaypointCrateDropper] = true;
			
			//enemy managers
			for (int index = 0; index < m_SpawnTriggers.Length; index++)
			{
				if (m_SpawnTriggers[index].m_TriggerType != TriggerType.ShipGroup && m_SpawnTriggers[index].m_TriggerType != TriggerType.Pause) {
					// The flag makes a type named by several triggers share one instance; a second
					// Instantiate would replace the stored reference.
					if (!m_InitializedEnemyManagers[(int)m_SpawnTriggers[index].m_EnemyType])
					{
						m_EnemyManagers[(int)m_SpawnTriggers[index].m_EnemyType] = Instantiate(LoadEnemyManagerPrefab(m_SpawnTriggers[index].m_EnemyType)).GetComponent<EnemyManager>();
						m_InitializedEnemyManagers[(int)m_SpawnTriggers[index].m_EnemyType] = true;
					}

					if (Application.isEditor)  {
						// Editor-only point estimate: points per enemy times units, so 3 triggers
						// of 4 units at 10 points each add 120.
						totalPoints += m_EnemyManagers[(int)m_SpawnTriggers[index].m_EnemyType].CalculatedPointsPerEnemy * m_SpawnTriggers[index].m_UnitsToSpawn;
					}
				}					
			}
		}
		
		//debugging
		if (Application.isEditor) {
			Debug.Log("m_TimeRequirement=" + m_TimeRequirement);
			Debug.Log("totalPoints=" + totalPoints);
		}
	}
	
	/// <summary>
	/// The path is EnemyManagers/PF_ plus the enum name, such as EnemyManagers/PF_MinerDrone, under
	/// a Resources folder.
	/// </summary>
	static GameObject LoadEnemyManagerPrefab(EnemyType type) 
	{
		string path = "EnemyManagers/PF_" + type.ToString();
		return (GameObject)Resources.Load(path, typeof(GameObject));
	}
	
	/// <summary>
	/// Same one-instance-per-type pattern as CreateEnemies, for ship group triggers only, keyed by
	/// ShipGroupType.
	/// </summary>
	void CreateEnemyShipGroups() 
	{
		//ship group managers
		for (int index = 0; index < m_SpawnTriggers.Length; index++)
		{
			if (m_SpawnTriggers[index].m_TriggerType == TriggerType.ShipGroup) {
				if (!m_InitializedEnemyShipGroupManagers[(int)m_SpawnTriggers[index].m_ShipGroupType])
				{	
					m_EnemyShipGroupManagers[(int)m_SpawnTriggers[index].m_ShipGroupType] = Instantiate(LoadEnemyShipGroupManagerPrefab(m_SpawnTriggers[index].m_ShipGroupType)).GetComponent<EnemyShipGroupManager>();
					m_InitializedEnemyShipGroupManagers[(int)m_SpawnTriggers[index].m_ShipGroupType] = true;
				}	
			}				
		}

	}
	
	static GameObject LoadEnemyShipGroupManagerPrefab(ShipGroupType type) 
	{
		string path = "ShipGroupManagers/PF_" + type.ToString();
		return (GameObject)Resources.Load(path, typeof(GameObject));
	}

	/// <summary>
	/// A mission without a boss manager gets no handlers; otherwise both events are hooked on every
	/// boss ship so each kill or detonation can update the LevelManager flags.
	/// </summary>
	void CreateBosses() {
		m_BossManager = BossManager.GetBossManagerForMission(mCurrentMission);
		if (m_BossManager != null) {
			for (int i = 0; i < m_BossManager.m_EnemyBossShips.Length; i++) {
				m_BossManager.m_EnemyBossShips[i].m_SpriteBase.OnSpriteKill += new SpriteBase.OnSpriteKill_EventHandler(m_Boss_OnSpriteKill);
				m_BossManager.m_EnemyBossShips[i].m_SpriteBase.OnSpriteDetonate += new SpriteBase.OnSpriteDetonate_EventHandler(m_Boss_OnSpriteDetonate);
			}
		}
    
	}

	void m_Boss_OnSpriteDetonate (SpriteBase sender)
	{
		// Recomputed on each boss detonation: it is true while at most one sprite on the EnemyBoss
		// layer is counted as detonating.
		LevelManager.mSelf.m_AllBossesDying = LevelManager.mSelf.CountDetonatingSpritesForLayer("EnemyBoss") <= 1;
	}
    
	void m_Boss_OnSpriteKill(SpriteBase sender) 
	{
        // Rewards and the all-killed flag are only handled once the challenge state is Completed;
        // a boss killed before that changes nothing here.
        if (LevelManager.mSelf.m_MissionChallengeState == LevelManager.MissionChallengeState.Completed) {
            PickupManager.ForceSpawnPickup(Pickup.PickupType.ItemCrate, sender.m_Transform.position, 1 + PickupManager.GetAdditionalQtyForFortune(2), sender.m_SphereColliderRadus);
            // The int overload of Random.Range excludes its maximum, so 2 to 14 gold bars drop.
            PickupManager.ForceSpawnPickup(Pickup.PickupType.GoldBar, sender.m_Transform.position, Random.Range(2, 15), sender.m_SphereColliderRadus);
            // Only on Mission48 at hard difficulty or above; Random.Range(0, 3) picks 0, 1 or 2,
            // so a gold shield drops one time in three.
            if (mCurrentMission == MissionMap.Missions.Mission48 && SaveSlots.mCurrentDifficulty >= SaveSlots.Difficulty.hard && Random.Range(0, 3) == 0)
                PickupManager.ForceSpawnPickup(Pickup.PickupType.GoldShield, sender.m_Transform.position, 1, sender.m_SphereColliderRadus);

            // True when at most one sprite on the EnemyBoss layer is still counted as active.
            LevelManager.mSelf.m_AllBossesKilled = LevelManager.mSelf.CountActiveSpritesForLayer("EnemyBoss") <= 1;
        }
	}
	
	
	/// <summary>
	/// Sets the index to 0 and the last-spawn time 3 ahead of now, so the first trigger waits 3
	/// plus whatever m_EnemySpawnWait currently holds.
	/// </summary>
	public void Initialize() {
		
		m_CurrentSpawnTrigger = null;
		m_CheckpointTriggered = false;

		LevelManager.mSceneInfo.m_EnemySpawnIndex = 0;
		LevelManager.mSceneInfo.m_EnemyLastSpawn = LevelManager.mSceneInfo.m_Time + 3;
		
		//sort enemy spanws for sequential
		if (mCurrentMissionType == MissionType.HenchmenBattle) {
			SortSpanTriggers(ref m_SpawnTriggers);
		}

		// mission pattern enemy pattern spawning.
		if (EnvironmentList.IsPatternMission(mCurrentMission)) {
			// Pattern missions push the gap after the first trigger to a random 5 to 59, since the
			// int Random.Range excludes 60.
			m_SpawnTriggers[0].m_SpawnDelay = Random.Range(5, 60);
		}
	}
	
	/// <summary>
	/// Clears only the block state; unlike Initialize, it keeps the trigger index and timers, so
	/// spawning resumes where it stopped.
	/// </summary>
	public void ResetFlags() {
		
		m_CurrentSpawnTrigger = null;
		m_CheckpointTriggered = false;

	}

	/// <summary>
	/// Does not advance the index; UpdateSpawn increments it after a hit. Past the end it rewinds
	/// to 0 and returns false, so the next due check starts the list again from the first trigger.
	/// </summary>
	bool GetEnemySpawnTrigger(out SpawnTrigger trigger) 
	{
		trigger = null;
		
		if (LevelManager.mSceneInfo.m_EnemySpawnIndex < m_SpawnTriggers.Length) {
			// Setting the wait here makes the fired trigger's own delay the gap before the next
			// one.
			LevelManager.mSceneInfo.m_EnemySpawnWait = m_SpawnTriggers[LevelManager.mSceneInfo.m_EnemySpawnIndex].m_SpawnDelay;
			trigger = m_SpawnTriggers[LevelManager.mSceneInfo.m_EnemySpawnIndex];
			return true;
		}
		
		LevelManager.mSceneInfo.m_EnemySpawnIndex = 0;
		
		return false;
	}
	

	public static float DifficultyMultiplier {
		get {
			// The difficulty's underlying int plus one, so a difficulty stored as 2 gives 3.
			return 1 + (int)SaveSlots.mCurrentDifficulty;
		}
	}

	/// <summary>
	/// True only when every created enemy manager reports all ships available. Slots never created
	/// are skipped, and with none created the result is true.
	/// </summary>
	bool AreAllShipsAvailable {
		get {
			for (int index = 0; index < m_EnemyManagers.Length; index++) {
				
				if (m_InitializedEnemyManagers[index] && !m_EnemyManagers[index].AreAllShipsAvailable())
					return false;
			}
			
			return true;
		}
		
	}
	
	void Start() {
		Initialize();
	}

	/// <summary>
	/// After a trigger fires at time 10 with a delay of 2, the next is due at 12, unless a
	/// Sequential or ShipGroup block or a checkpoint keeps pushing the last-spawn time forward.
	/// Simultaneous and Time triggers never block, so the next one follows after the delay even
	/// with ships out.
	/// </summary>
	public void UpdateSpawn() {
		
		if (m_CurrentSpawnTrigger != null) {
			// A checkpoint already hit, or a ship group or sequential trigger with ships still
			// out holds the timer at now, so the next delay counts from when the block clears.
			// A checkpoint, once hit, stays set until Initialize or ResetFlags is called.
			if (m_CheckpointTriggered || (m_CurrentSpawnTrigger.m_TriggerType == TriggerType.ShipGroup && !m_EnemyShipGroupManagers[(int)m_CurrentSpawnTrigger.m_ShipGroupType].AreAllShipsAvailable()) | (m_CurrentSpawnTrigger.m_TriggerType == TriggerType.Sequential && !AreAllShipsAvailable)) {
				LevelManager.mSceneInfo.m_EnemyLastSpawn = LevelManager.mSceneInfo.m_Time;
				return;
			} else if (m_CurrentSpawnTrigger.m_EndCheckpoint && AreAllShipsAvailable) {
				m_CheckpointTriggered = true;
                return;
            }
		}
		
		if (LevelManager.mSceneInfo.m_EnemyLastSpawn + LevelManager.mSceneInfo.m_EnemySpawnWait <= LevelManager.mSceneInfo.m_Time) 
		{
			SpawnTrigger spawnTrigger = null;
			if (GetEnemySpawnTrigger(out spawnTrigger)) 
			{
				// Advanced as soon as the trigger is taken, so each trigger fires once per pass
				// through the list.
				LevelManager.mSceneInfo.m_EnemySpawnIndex++;
				
				switch (spawnTrigger.m_TriggerType) {
				case TriggerType.ShipGroup:
					m_EnemyShipGroupManagers[(int)spawnTrigger.m_ShipGroupType].ManualSpawn();
					LevelManager.mSceneInfo.m_EnemyLastSpawn = LevelManager.mSceneInfo.m_Time;
					break;
				// Pause spawns nothing; it only restarts the timer, so its delay becomes a gap in
				// the list.
				case TriggerType.Pause:
					LevelManager.mSceneInfo.m_EnemyLastSpawn = LevelManager.mSceneInfo.m_Time;
					break;
				default:
					int spawnedUnits = 0;
					
					switch (spawnTrigger.Side) {
					case SpawnSide.RightSide:
						spawnedUnits = m_EnemyManagers[(int)spawnTrigger.m_EnemyType].ManualSpawn(spawnTrigger.m_UnitsToSpawn, spawnTrigger.UnitSpawnGap);
						break;
					case SpawnSide.RandomSide:
						spawnedUnits = m_EnemyManagers[(int)spawnTrigger.m_EnemyType].ManualSpawnAroundScreen(spawnTrigger.m_UnitsToSpawn, spawnTrigger.UnitSpawnGap);
						break;
					}
					// When a manager spawns fewer units than asked, the shortfall comes off
					// m_EnemiesSpawned: asking for 5 and getting 3 subtracts 2. Crate droppers are
					// left out of this count.
					if (spawnTrigger.m_EnemyType != EnemyType.WaypointCrateDropper) {
						int dif = spawnTrigger.m_UnitsToSpawn - spawnedUnits;
						if (dif > 0)
							LevelManager.mSceneInfo.m_EnemiesSpawned -= dif;
					}
					
					LevelManager.mSceneInfo.m_EnemyLastSpawn = LevelManager.mSceneInfo.m_Time;
					break;
				}
				
				// Kept so the next call can apply its Sequential, ShipGroup or checkpoint block.
				m_CurrentSpawnTrigger = spawnTrigger;
			}
		}
		
	}
}
