/*
 * Wraps one pooled projectile object around its SpriteBase. Awake caches the transform, the
 * starting scale, the SpriteBase found on this object or a child, and every child MeshRenderer.
 * Fire places the object, hands direction and spawning to the SpriteBase, sends an ArmWeapon
 * message and turns the cached renderers back on. Kill and Detonate pass straight to the
 * SpriteBase.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
	[HideInInspector]
	public Transform m_LocalTransform;
	[HideInInspector]
	public Vector3 m_DefaultScale;

	[HideInInspector]
	public SpriteBase m_SpriteBase;
	
	
	public float m_maxRotationSpeed;
	
	[HideInInspector]
	public ProjectileManager m_ParentManager;
	
	MeshRenderer[] m_MeshRenderers;
	
	void Awake()
	{	
		//Initialize these immediately to be safe.
		m_LocalTransform = transform;
		// Captured before any resizing, so ProjectileManager can scale from it on each launch
		// without the sizes compounding.
		m_DefaultScale = m_LocalTransform.localScale;
		
		//Find SpriteBase component
        m_SpriteBase = GetComponent<SpriteBase>();
        if (m_SpriteBase == null)
        {
            m_SpriteBase = GetComponentInChildren<SpriteBase>();
        }
		
		m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();
	}
	
	/// <summary>
	/// Looks the component up again, first on this object and then on its children, whenever the
	/// cached field is still null.
	/// </summary>
	public SpriteBase SpriteBase 
	{
        get
        {
            if (m_SpriteBase == null)
            {
                m_SpriteBase = GetComponent<SpriteBase>();    
            }
			
			if (m_SpriteBase == null)
            {
                m_SpriteBase = GetComponentInChildren<SpriteBase>();    
            }
			
			return m_SpriteBase;
        }
    }
	
	void Start()
	{
	}
	
	void Update() 
	{

	}

	public void Fire(Vector3 position, Vector3 velocity)
	{
		// Each axis draws on its own from -m_maxRotationSpeed to +m_maxRotationSpeed, so a value
		// of 0 gives 0 on every axis.
		Vector3 rotationspeed = new Vector3(Random.Range(-m_maxRotationSpeed, m_maxRotationSpeed), Random.Range(-m_maxRotationSpeed, m_maxRotationSpeed), Random.Range(-m_maxRotationSpeed, m_maxRotationSpeed));
		Fire(position, velocity, rotationspeed);
	}	
	
	public void Fire(Vector3 position, Vector3 velocity, Vector3 rotationspeed)
	{
		transform.position = position;

		//setDirection also updates rotation. Note: uv animation orientation is based on Direction
		m_SpriteBase.SetDirection(velocity);

		//spawn and move object, and play audio if any is specified
		m_SpriteBase.Spawn();
		
		// Start watching for outofbounds
		SendMessage("ArmWeapon", SendMessageOptions.DontRequireReceiver);
		
		if (m_MeshRenderers != null)
		{
			for (int i=0; i<m_MeshRenderers.Length; i++)
			{
				m_MeshRenderers[i].enabled = true;	
			}
		}
	}
	
	public void Kill()
	{
		m_SpriteBase.Kill();
	}
	
	public void Detonate()
	{
		m_SpriteBase.Detonate();
	}
	
	void OnDisable()
	{
		CancelInvoke();	
	}
}
