/*
 * Builds the current mission's spawn setup when the scene loads, and gives the same duration and
 * enemy-count figures through static methods. Awake picks the mission, loads its spawn triggers,
 * shuffles them for henchmen battles, then fills m_TimeRequirement and m_TotalEnemies from that
 * trigger array before creating enemies or bosses. The static overloads load a fresh trigger array
 * per call and skip the shuffle.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Serialization;
public partial class MissionSpawnManager : MonoBehaviour 
{
	public bool m_UseDebugMission;
	public MissionMap.Missions m_DebugMission;
	public static MissionMap.Missions mCurrentMission;
	public static MissionSpawnManager.MissionType mCurrentMissionType;
	
	private MissionSpawnManager.SpawnTrigger m_CurrentSpawnTrigger;
	private EnemyManager[] m_EnemyManagers = new EnemyManager[(int)MissionSpawnManager.EnemyType.Length];
	private bool[] m_InitializedEnemyManagers = new bool[(int)MissionSpawnManager.EnemyType.Length];
	private EnemyShipGroupManager[] m_EnemyShipGroupManagers = new EnemyShipGroupManager[(int)MissionSpawnManager.ShipGroupType.Length];
	private bool[] m_InitializedEnemyShipGroupManagers = new bool[39];
	[HideInInspector]
	public bool m_CheckpointTriggered;
	[HideInInspector]
	public BossManager m_BossManager;
	private MissionSpawnManager.SpawnTrigger[] m_SpawnTriggers;
	[HideInInspector]
	public float m_TimeRequirement;
	[HideInInspector]
	public int m_TotalEnemies;
	/// <summary>
	/// Set in Awake, so it points at the most recently awoken instance.
	/// </summary>
	public static MissionSpawnManager mSelf = null;
	public MissionSpawnManager () : base()
	{
	}
	private void Awake ()
	{
		mSelf = this;
		// The debug mission applies only in the editor, so builds always use the static
		// mCurrentMission set elsewhere.
		if (Application.isEditor && this.m_UseDebugMission)
		{
			MissionSpawnManager.mCurrentMission = this.m_DebugMission;
		}
		MissionSpawnManager.mCurrentMissionType = MissionSpawnManager.GetMissionType (MissionSpawnManager.mCurrentMission);
		this.m_SpawnTriggers = MissionSpawnManager.GetSpawnTriggersForMission (MissionSpawnManager.mCurrentMission);
		if (MissionSpawnManager.mCurrentMissionType == MissionSpawnManager.MissionType.HenchmenBattle)
		{
			// The shuffle runs before the duration and enemy counts, so both are computed from the
			// shuffled array, including any triggers it dropped.
			MissionSpawnManager.SortSpanTriggers (ref this.m_SpawnTriggers);
		}
		this.m_TimeRequirement = MissionSpawnManager.GetMinimumMissionDuration (MissionSpawnManager.mCurrentMission, ref this.m_SpawnTriggers);
		this.m_TotalEnemies = MissionSpawnManager.GetTotalEnemies (MissionSpawnManager.mCurrentMission, ref this.m_SpawnTriggers);
		if (Application.isEditor)
		{
			Debug.Log ("m_TimeRequirement=" + this.m_TimeRequirement);
		}
		// Sequence missions create neither enemies nor bosses here.
		switch (MissionSpawnManager.mCurrentMissionType)
		{
		case MissionSpawnManager.MissionType.HenchmenBattle:
			this.CreateEnemies ();
			this.CreateEnemyShipGroups ();
			break;
		case MissionSpawnManager.MissionType.BossBattle:
			this.CreateBosses ();
			break;
		}
		Resources.UnloadUnusedAssets ();
	}
	/// <summary>
	/// Loads the triggers unshuffled, so the result can differ from m_TimeRequirement for henchmen
	/// battles.
	/// </summary>
	public static float GetMinimumMissionDuration (MissionMap.Missions mission)
	{
		MissionSpawnManager.SpawnTrigger[] triggers = MissionSpawnManager.GetSpawnTriggersForMission (mission);
		return MissionSpawnManager.GetMinimumMissionDuration (mission, ref triggers);
	}
	public static int GetTotalEnemies (MissionMap.Missions mission)
	{
		MissionSpawnManager.SpawnTrigger[] triggers = MissionSpawnManager.GetSpawnTriggersForMission (mission);
		return MissionSpawnManager.GetTotalEnemies (mission, ref triggers);
	}
	private static float GetMinimumMissionDuration (MissionMap.Missions mission, ref MissionSpawnManager.SpawnTrigger[] triggers)
	{
		float result;
		switch (MissionSpawnManager.GetMissionType (mission))
		{
		case MissionSpawnManager.MissionType.Sequence:
			return 0f;
		case MissionSpawnManager.MissionType.HenchmenBattle:
		{
			float duration = 0f;
			// Trigger 0 never adds time; trigger i adds its delay plus expected duration plus 1
			// only when trigger i-1 is Time-based. With [Time, Time, ShipGroup] whose delays and
			// expected durations are (5,10) for trigger 1 and (3,4) for trigger 2, the sum is 16 +
			// 8 = 24.
			for (int i = 0; i < triggers.Length; i++)
			{
				if (i > 0 && triggers[i - 1].m_TriggerType == MissionSpawnManager.TriggerType.Time)
				{
					duration += triggers[i].m_SpawnDelay;
					duration += triggers[i].UnitExpectedDuration + 1f;
				}
			}
			// Rounded to a whole number of seconds, then returned as a float.
			return Mathf.RoundToInt (duration);
		}
		case MissionSpawnManager.MissionType.BossBattle:
			// Boss missions use fixed times: Mission30 and Mission36 give 120, Mission42 180,
			// Mission48 240, any other 60.
			switch (mission)
			{
			case MissionMap.Missions.Mission30:
				result = 120f;
				break;
			default:
				switch (mission)
				{
				case MissionMap.Missions.Mission42:
					result = 180f;
					break;
				default:
					if (mission != MissionMap.Missions.Mission48)
					{
						result = 60f;
					}
					else
					{
						result = 240f;
					}
					break;
				}
				break;
			case MissionMap.Missions.Mission36:
				result = 120f;
				break;
			}
			return result;
		}
		return 0f;
	}
	private static int GetTotalEnemies (MissionMap.Missions mission, ref MissionSpawnManager.SpawnTrigger[] triggers)
	{
		if (MissionSpawnManager.GetMissionType (mission) != MissionSpawnManager.MissionType.HenchmenBattle)
		{
			return 0;
		}
		int total = 0;
		for (int i = 0; i < triggers.Length; i++)
		{
			// Crate droppers are not counted as enemies.
			if (triggers[i].m_EnemyType != MissionSpawnManager.EnemyType.WaypointCrateDropper)
			{
				if (triggers[i].m_TriggerType == MissionSpawnManager.TriggerType.ShipGroup)
				{
					// A ShipGroup trigger counts two enemies per unit, so 3 units add 6.
					total += triggers[i].m_UnitsToSpawn * 2;
				}
				else
				{
					total += triggers[i].m_UnitsToSpawn;
				}
			}
		}
		return total;
	}
	private static void SortSpanTriggers (ref MissionSpawnManager.SpawnTrigger[] triggersToSort)
	{
		List<MissionSpawnManager.SpawnTrigger> finalTriggers = new List<MissionSpawnManager.SpawnTrigger> ();
		List<MissionSpawnManager.SpawnTrigger> spawnTriggers = new List<MissionSpawnManager.SpawnTrigger> ();
		// Each trigger marked m_EndCheckpoint closes a segment: the triggers gathered since the
		// previous checkpoint go out in their shuffled order, then the checkpoint itself, so
		// checkpoints keep their positions.
		for (int j = 0; j < triggersToSort.Length; j++)
		{
			if (triggersToSort[j].m_EndCheckpoint)
			{
				finalTriggers.AddRange (spawnTriggers);
				finalTriggers.Add (triggersToSort[j]);
				spawnTriggers.Clear ();
			}
			else
			{
				if (spawnTriggers.Count > 0)
				{
					// Range with int bounds excludes the upper bound, so the index runs from 0 to
					// Count-2 and, while Count is 1, is always 0.
					spawnTriggers.Insert (UnityEngine.Random.Range (0, spawnTriggers.Count - 1), triggersToSort[j]);
				}
				else
				{
					spawnTriggers.Add (triggersToSort[j]);
				}
			}
		}
		// Triggers after the last end checkpoint never reach finalTriggers, so the lengths then
		// differ and debug builds log it.
		if (triggersToSort.Length != finalTriggers.Count && Debug.isDebugBuild)
		{
			Debug.LogError (string.Concat (new object[] { "triggersToSort: ", triggersToSort.Length, " finalTriggers: ", finalTriggers.Count }));
		}
		triggersToSort = finalTriggers.ToArray ();
		spawnTriggers = null;
		finalTriggers = null;
	}
}
