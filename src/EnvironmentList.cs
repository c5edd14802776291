using UnityEngine;

/// <summary>
/// The mission scene's environment. It holds the final sequence: the pattern whose completion ends
/// a sequence mission (LevelManager starts it as the mission challenge and listens for its
/// OnPatternComplete). Scenes of other mission kinds leave it empty, so their boss manager or
/// spawn triggers run the challenge instead.
/// </summary>
public class EnvironmentList : MonoBehaviour
{
	public static EnvironmentList mSelf;

	public PatternSpawnManager m_FinalSequenceManager;

	void Awake()
	{
		mSelf = this;
	}

	/// <summary>
	/// Sequence missions are flown through a pattern of asteroids or mines, so they are the pattern
	/// missions.
	/// </summary>
	public static bool IsPatternMission(MissionMap.Missions mission)
	{
		return MissionSpawnManager.GetMissionType(mission) == MissionSpawnManager.MissionType.Sequence;
	}
}
