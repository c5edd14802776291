using UnityEngine;

public class EnemyShipGroup : MonoBehaviour 
{
	// Local variables
	private EnemyShip[] m_ShipsInGroup;
	private Vector3[] m_ChildLocalPositions;
	
	public Vector3 m_Direction;
	
	// Private transform
	private Transform m_Transform;
	
	// Monobehaviour Methods
	void Awake () 
	{
		// Get all the enemy ships in this group
		this.m_ShipsInGroup = GetComponentsInChildren<EnemyShip>();
		this.m_ChildLocalPositions = new Vector3[this.m_ShipsInGroup.Length];
		
		// Cache all the local positions of child enemy ships
		// As position will be ignored, z = 0
		for(int i = 0; i < this.m_ChildLocalPositions.Length; i++)
		{
			this.m_ChildLocalPositions[i] = this.m_ShipsInGroup[i].transform.localPosition;
			// z is zeroed so children sit in the group's plane when they are respawned.
			this.m_ChildLocalPositions[i].z = 0.0f;
		}
		
		// Get the transform
		this.m_Transform = this.transform;
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	// Attaches events and launches the parent / wingman
	public void Spawn(Vector3 position)
	{
		gameObject.SetActive(true);
		for(int i = 0; i < this.m_ShipsInGroup.Length; i++)
		{
			this.m_ShipsInGroup[i].m_ShipDirection = this.m_Direction;
			// Ships are placed at their local formation slots first, then the whole group moves,
			// so all ships keep their places relative to each other.
			this.m_ShipsInGroup[i].SpawnLocal(this.m_ChildLocalPositions[i]);
		}
		
		this.m_Transform.position = position;
	}
	
	// Returns if this group of enemies is available for spawning or in use
	public bool Available 
	{
		get 
		{
			for(int i = 0; i < this.m_ShipsInGroup.Length; i++)
			{
				// A group is free only when every ship in it is free, so a single ship still alive
				// blocks reuse of the whole group.
				if(!this.m_ShipsInGroup[i].m_SpriteBase.m_Available)
				{
					return false;
				}
			}
			
			return true;
		}
	}
	
	// Kill all enemies in this group
	public void Kill()
	{
		for(int i = 0; i < this.m_ShipsInGroup.Length; i++)
		{
			this.m_ShipsInGroup[i].m_SpriteBase.Kill();
		}
	}	
	
	// return all enemies to their default states
	public void ResetAll()
	{
		for(int i = 0; i < this.m_ShipsInGroup.Length; i++)
		{
			this.m_ShipsInGroup[i].ResetAll();
		}
	}
}
