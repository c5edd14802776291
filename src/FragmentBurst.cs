/*
 * Scatters a pool of fragment projectiles outward from this object when its sprite detonates.
 * Awake clones the fragment pool as a child of this transform and subscribes to the sprite's
 * detonate event, which calls SpawnFragments.
 */
using UnityEngine;

public class FragmentBurst : MonoBehaviour
{

#region References
	public ProjectileManager m_FragmentsPrefab = null;
	private ProjectileManager m_Fragments = null;
	private Transform m_LocalTransform = null;
	private SpriteBase m_SpriteBase = null;
	
	public float m_minSpeed = 0.01f;
	public float m_maxSpeed = 0.1f;
#endregion

	void Awake()
	{
		m_LocalTransform = transform;
		
		m_Fragments = (ProjectileManager)Instantiate(m_FragmentsPrefab, m_LocalTransform.position, m_LocalTransform.rotation);
		m_Fragments.transform.parent = m_LocalTransform;
		
		m_SpriteBase = GetComponent<SpriteBase>();
		m_SpriteBase.OnSpriteDetonate += new SpriteBase.OnSpriteDetonate_EventHandler(m_SpriteBase_OnSpriteDetonate);
	}

	void m_SpriteBase_OnSpriteDetonate(SpriteBase sender)
	{
		SpawnFragments();
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	void OnDetonate()
	{
		SpawnFragments();
	}
	
	//fires fragments
	public bool SpawnFragments()
	{
		// A burst fires only when the pool reports every projectile available; otherwise nothing
		// spawns and false is returned.
		if(m_Fragments.AreAllProjectilesAvailable())
		{
			// Fragments are drawn at half of this object's local scale.
			m_Fragments.SetDefaultScale(m_LocalTransform.localScale * 0.5f);
		
			for(int i = 0; i < m_Fragments.m_TotalWeapons; i++)
			{		
				// Rotates the unit vector (1,0) by a random whole angle from 0 to 359 (the int
				// overload of Random.Range excludes 360), then scales it by a random speed between
				// m_minSpeed and m_maxSpeed.
				Vector2 velocity = SharedCode.CalculateOffsetDestinationFromOriginByRotation(new Vector2(0,0), new Vector2(1,0), Random.Range(0, 360)) * Random.Range(m_minSpeed, m_maxSpeed);
				
				m_Fragments.ForceSpawn(
					new Vector3(
						velocity.x,
						velocity.y,
						0
					),
					m_LocalTransform.position,
					Vector3.zero
					);
			}
			
			return true;
		}
		
		return false;
	}
}
