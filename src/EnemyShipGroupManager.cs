using UnityEngine;

public class EnemyShipGroupManager : MonoBehaviour 
{
	// Enum type of Spawn
	public enum SpawnType 
	{
		Automatic,
		Manual
	};
	
	// Enemy Prefab
	public EnemyShipGroup m_EnemyShipGroupPrefab;
	
	// Total Enemies in our scene at any given moment
	public int m_TotalEnemies;

	// Spawn / Launch specifics
	public SpawnType m_SpawnType = SpawnType.Manual;
	private float m_LastSpawn = 0.0f;
	
	// Enemy Gameobject components
	private Transform m_Transform;
	
	// Auto Spawn randomized times
	private float m_SpawnTime;
	
	// Object Size
	private Vector3 m_PrefabExtents;
	
	private Bounds m_prefabBounds;
	
	// Cloned Enemies for re-cycling
	private EnemyShipGroup[] m_EnemyShipGroups;
	
	// Monobehaviour Methods
	// Attach shared pointers and initialise the gameobject
	void Awake () 
	{	
		// cache the transform
		this.m_Transform = this.transform;
		
		// Instantiate the prefab enemies
		this.m_EnemyShipGroups = new EnemyShipGroup[this.m_TotalEnemies];
		 	
		// Compile the set of enemies
		for(int i = 0; i < this.m_TotalEnemies; i++)
		{
			m_EnemyShipGroups[i] = (EnemyShipGroup)Instantiate(this.m_EnemyShipGroupPrefab);
			
			// Cache extents in 3D
			if(i == 0) 
			{
				// Bounds are taken from the first child MeshRenderer of the first group only.
				this.m_prefabBounds = this.m_EnemyShipGroups[i].GetComponentInChildren<MeshRenderer>().bounds;				
				this.m_PrefabExtents = this.m_prefabBounds.extents;
			}
			
			this.m_EnemyShipGroups[i].gameObject.SetActive(false);
		}
	}
	
	public void ResetAll()
	{
		// Remove any enemies on screen
		foreach(EnemyShipGroup eShipGroup in this.m_EnemyShipGroups)
		{
			eShipGroup.Kill();
			eShipGroup.ResetAll();
		}
	}
		
	// Manual activation of enemy ships
	public void ManualSpawn()
	{
		foreach(EnemyShipGroup eShipGroup in this.m_EnemyShipGroups) 
		{
			if(eShipGroup.Available)
			{
				// Only one group is launched per call, always at the manager's position; nothing
				// happens when every group is busy.
				eShipGroup.Spawn(this.m_Transform.position);
				this.m_LastSpawn = LevelManager.mSceneInfo.m_Time;
				break;
			}
		}
	}
		
	public bool AreAllShipsAvailable()
	{
		for(int j = 0; j < this.m_EnemyShipGroups.Length; j++)
		{
			if(this.m_EnemyShipGroups[j].Available == false)
				return false;
		}
		
		return true;
	}
	
	void OnDisable()
	{
		CancelInvoke();
	}
}
