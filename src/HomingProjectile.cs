/*
 * Steers a projectile toward a sprite it picks up through its trigger sphere. Awake subscribes to
 * the projectile sprite's spawn and kill events. On spawn the handler clears the target,
 * re-enables the collider, and records the launch speed and the seek start time; on kill it drops
 * the target and disables the collider. OnTriggerEnter takes the first qualifying sprite while
 * none is held. Once the seek delay has passed, Update turns toward that sprite and rebuilds the
 * direction at the recorded speed.
 */
using UnityEngine;

[RequireComponent (typeof(SphereCollider))]
public class HomingProjectile : MonoBehaviour 
{
	public SpriteBase m_Target;
	public Projectile m_Projectile;

	[HideInInspector] public SphereCollider m_SphereCollider;
	public string[] m_TargetLayers = { "Enemy", "EnemyBoss", "Environment", "EnemyWeaponShootable" };

	public float m_TurnToFaceSpeed = 75.0f;

	private float m_speed;

	public float m_SeekDelay;
	private float m_SeekDelayStart;

	public bool m_FaceOnTargetFound;


	void Awake()
	{
		m_SphereCollider = GetComponent<SphereCollider>();

		if(m_Projectile == null)
		{
			m_Projectile = GetComponent<Projectile>();
		}

		// Scales turn speed by difficulty: a base of 75 with a multiplier of 1 becomes 75 + 75 ×
		// 0.25 = 93.75.
		m_TurnToFaceSpeed += m_TurnToFaceSpeed * 0.25f * MissionSpawnManager.DifficultyMultiplier;

		m_Projectile.SpriteBase.OnSpriteKill += m_SpriteBase_OnSpriteKill;
		m_Projectile.SpriteBase.OnSpriteSpawn += m_SpriteBase_OnSpriteSpawn;
	}

	void m_SpriteBase_OnSpriteKill (SpriteBase sender)
	{
		m_Target = null;
		GetComponent<Collider>().enabled = false;
	}

	// Use this for initialization
	void Start () 
	{	
	}

	void m_SpriteBase_OnSpriteSpawn (SpriteBase sender)
	{
		m_Target = null;
		GetComponent<Collider>().enabled = true;

		// The launch speed is kept so steering changes only the heading and never the speed.
		m_speed = m_Projectile.m_SpriteBase.Direction.magnitude;

		if(m_SeekDelay > 0.0f)
		{
			m_SeekDelayStart = LevelManager.mSceneInfo.m_Time; 
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// A start time of zero means no delay was set, so seeking runs at once; otherwise it waits
		// until m_SeekDelay seconds of scene time have passed.
		if(m_SeekDelayStart == 0.0f | m_SeekDelayStart + m_SeekDelay < LevelManager.mSceneInfo.m_Time)
		{
			if(m_Target != null && m_Target.gameObject.activeInHierarchy && m_Target.m_CurrentlyInScreen)
			{
				float angle = SharedCode.RotateZTowardsObject(m_Projectile.m_SpriteBase.m_Transform, m_Target.m_CurrentTransform, m_TurnToFaceSpeed);
				
				// Rotates first, then derives the velocity from the new z angle, so the direction
				// always follows the sprite's facing.
				Vector3 velocity = SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(m_Projectile.m_SpriteBase.m_Transform.eulerAngles.z)) * m_speed; 
				
				m_Projectile.m_SpriteBase.SetDirection(velocity);
			}
			else
			{
				// A target that goes inactive or off screen is released, letting the trigger pick
				// a new one.
				m_Target = null;
			}
		}
	}

	void OnTriggerEnter (Collider collider)
	{
		// Only one target is held at a time; further overlaps are ignored until it is cleared.
		if (m_Target == null && enabled)
		{
			SpriteBase newSpriteBase = collider.gameObject.GetComponent<SpriteBase>();  

			if (newSpriteBase != null)
			{
                if (newSpriteBase.m_ColliderEnabled && newSpriteBase.m_CurrentlyInScreen && !newSpriteBase.m_BypassDamage && IsTargetLayer(ref newSpriteBase.m_LayerName))
				{
					m_Target = newSpriteBase;

					if(m_FaceOnTargetFound)
					{
						Vector3 euler = m_Projectile.m_SpriteBase.m_Transform.eulerAngles;
						euler.z = SharedCode.RadiansToDegrees(SharedCode.CalculateAngleFromVelocity3D(m_Target.m_CurrentTransform.position - m_Projectile.m_SpriteBase.m_Transform.position));
						m_Projectile.m_SpriteBase.m_Transform.eulerAngles = euler;
					}
				}
			}
		}
	}

	bool IsTargetLayer(ref string layerName)
	{
		for(int i = 0; i < m_TargetLayers.Length; i++)
		{
			if(m_TargetLayers[i] == layerName)
			{
				return true;
			}
		}

		return false;
	}
}
