/*
 * Owns a fixed pool of background sprites built from a prefab and launches one at random intervals
 * from this object's position, with random offset and velocity. Timing uses scene time when a
 * scene is loaded, otherwise Time.time. ResetAll hides every sprite and restarts the schedule.
 */
using UnityEngine;

public class BackgroundSpriteManager : MonoBehaviour {

	public int m_TotalSprites=1;
	public BackgroundSprite m_BackgroundSpritePrefab;

	
	private BackgroundSprite[] m_BackgroundSprites;
	private float m_NextSpawn;
	public float m_MinSpawn=1, m_MaxSpawn=1;
	public MinMaxVector3 m_VelocitySpeed;
	public MinMaxVector3 m_SpawnOffset;
	private Transform m_Transform;
	
	private Camera m_bgCamera;
	private Vector3 m_bgCameraPosition;
	
	// Use this for initialization
	void Awake () {
		// Requires an object tagged BackgroundCamera; its position is read once and given to each
		// sprite as its kill reference.
		m_bgCamera = GameObject.FindGameObjectWithTag("BackgroundCamera").GetComponent<Camera>();
		m_bgCameraPosition = m_bgCamera.transform.position;
		m_Transform = transform;
		m_BackgroundSprites = new BackgroundSprite[m_TotalSprites];
		
		for(int i=0; i<m_TotalSprites; i++)
		{
			m_BackgroundSprites[i] = (BackgroundSprite)Instantiate(m_BackgroundSpritePrefab);
			m_BackgroundSprites[i].m_bgCameraPosition = m_bgCameraPosition;	
		}
		
		if(GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().enabled = false;
		}
	}
	
	void Start()
	{
		m_NextSpawn = 0;
	}
	
	public void ResetAll()
	{
		m_NextSpawn = 0;
		for(int i=0; i<m_TotalSprites; i++)
		{
			m_BackgroundSprites[i].Kill();
		}
	}
	
	// Update is called once per frame
	void Update () {

		float time = 0;
		
		if(LevelManager.mSceneInfo!=null)
		{
			time = LevelManager.mSceneInfo.m_Time;
		}
		else
		{
			time = Time.time;
		}
		
		// Zero means nothing is scheduled, so the first frame, or the first after ResetAll, only
		// schedules. Example: time 3 with range 1 to 2 puts the first spawn between 4 and 5.
		if(m_NextSpawn>0)
		{
			if(m_NextSpawn<time)
			{
				SpawnSprite();
				m_NextSpawn = Random.Range(m_MinSpawn, m_MaxSpawn) + time;
			}
		}
		else
		{
			m_NextSpawn = Random.Range(m_MinSpawn, m_MaxSpawn) + time;
		}
	}
	
	public void SpawnSprite()
	{
		// When every sprite is in flight, this spawn is skipped.
		for(int i=0; i<m_TotalSprites; i++)
		{
			if(m_BackgroundSprites[i].m_Available)
			{
				m_BackgroundSprites[i].Launch(m_Transform.position+m_SpawnOffset.RandomVector3, m_VelocitySpeed.RandomVector3);
				break;
			}
		}
	}
}
