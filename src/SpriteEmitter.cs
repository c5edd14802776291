/*
 * Runs a repeating timer on the level's scene clock: while the game is not paused, it restarts
 * with a fresh random interval each time the current one has elapsed.
 */
using UnityEngine;

public class SpriteEmitter : MonoBehaviour {
	
	public ProjectileManager m_Manager;
	
	private float m_SpawnTime;
	private float m_LastSpawn;

	public float m_minSpawnTime = 1;
	public float m_maxSpawnTime = 2;

	// Use this for initialization
	void Start () {
		ResetSpawn();
	}
	
	private void ResetSpawn()
	{
		m_LastSpawn = LevelManager.mSceneInfo.m_Time;
		// With float bounds, Random.Range can return either bound, so the interval lies within
		// [min, max].
		m_SpawnTime = Random.Range(m_minSpawnTime, m_maxSpawnTime);
	}
	
	// Update is called once per frame
	void Update () {
	
		if(PauseButton.mGamePaused)
		{
			return;
		}
	
		if(LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn)
		{
			ResetSpawn();
		}
	}
}
