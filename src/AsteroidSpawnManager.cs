/*
 * Drives a ProjectileManager in manual mode to launch asteroids in bursts from just past the right
 * edge of the screen. When the burst time set against LevelManager.mSceneInfo.m_Time passes,
 * Update schedules a random number of SpawnAsteroid calls through Invoke and picks the next burst
 * time. The object disables itself if the current mission is below m_MinimumMission. ResetAll
 * cancels pending spawns and clears the manager.
 */
using UnityEngine;

/// <summary>
/// This handles spawning asteroids in bursts
/// </summary>
public class AsteroidSpawnManager : MonoBehaviour 
{
	private ProjectileManager m_Asteroids;
	
	public MinMax m_AsteroidsPerBurst;
	public MinMaxF m_BurstGap;			// Gap between each burst
	public MinMaxF m_UnitGap;			// Gap between each asteroid in a burst
	public MinMaxVector3 m_Velocity;
	
	private float m_NextBurst;
	
	private Transform m_Transform;
	
	public MissionMap.Missions m_MinimumMission;
	
	void Awake () 
	{
		m_Asteroids = GetComponent<ProjectileManager>();
		m_Asteroids.m_ManageSpawnType = ProjectileManager.ManageSpawnType.Manual;
		
		m_Transform = transform;
	}

	#region Adjust Outside Screen
	public void AdjustOutsideScreen()
	{
		Vector3 position = m_Transform.position;
		position.x = CameraHelper.mScreenBounds3D.m_Right + 0.1f;
		m_Transform.position = position;
	}
	#endregion
	
	void Start () 
	{
		AdjustOutsideScreen();
		
		m_NextBurst = LevelManager.mSceneInfo.m_Time + m_BurstGap.RandomF;

		if (m_MinimumMission > MissionSpawnManager.mCurrentMission)
		{
			gameObject.SetActive(false);
		}
	}
	
	void Update () 
	{
		// Zero, which ResetAll sets, means no burst is scheduled, so a fresh time is picked
		// instead of bursting at once.
		if (m_NextBurst <= 0.0f)
		{
			m_NextBurst = LevelManager.mSceneInfo.m_Time + m_BurstGap.RandomF;
		}
		else if (m_NextBurst <= LevelManager.mSceneInfo.m_Time)	// Next burst
		{
			int count = m_AsteroidsPerBurst.RandomInt;
			float burstGap = 0.0f;
			
			// Delays add up across the burst. For example, three asteroids with unit gaps of 0.2
			// and 0.3 spawn at 0, 0.2 and 0.5 seconds, counted in Invoke's time rather than scene
			// time.
			for(int i = 0; i < count; i++)
			{
				Invoke("SpawnAsteroid", burstGap);
				
				burstGap += m_UnitGap.RandomF;
			}
			
			m_NextBurst = LevelManager.mSceneInfo.m_Time + m_BurstGap.RandomF;
		}
	}
	
	void SpawnAsteroid()
	{
		m_Asteroids.ForceSpawn(m_Velocity.RandomVector3, m_Asteroids.GetLaunchPosition(1.0f));
	}
	
	public void ResetAll()
	{
		m_NextBurst = 0;
		CancelInvoke("SpawnAsteroid");
		m_Asteroids.ResetAll();
	}
}
