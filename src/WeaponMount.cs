using UnityEngine;

/// <summary>
/// A gun on the player ship: fires its pool of UniversalProjectiles, set up from the weapon mods
/// of the current weapon set, while the player fires (a gunner's mount fires while its gunner has a
/// target). One volley holds one projectile per warhead fitted.
/// </summary>
public class WeaponMount : MonoBehaviour
{
	public enum WeaponMountType
	{
		Cannon,
		Missile,
		Gunner
	}
	
	/// <summary>
	/// Every mount in the scene; a mount takes the first free (or destroyed) slot when it wakes.
	/// </summary>
	public static WeaponMount[] mWeaponMounts = new WeaponMount[8];
	
	public ProjectileManager m_ProjectileManager;
	/// <summary>
	/// Seconds between volleys.
	/// </summary>
	public float m_FireDelay = 0.25f;
	/// <summary>
	/// Degrees between the projectiles of one volley.
	/// </summary>
	public float m_SpreadPerProjectile = 5.0f;
	
	[HideInInspector]
	public bool m_HasWarheads;
	/// <summary>
	/// Set by a gunner: the mount then aims along the gunner and fires whenever enabled.
	/// </summary>
	[HideInInspector]
	public Transform m_GunnerTransform;
	
	private Transform m_Transform;
	private int m_ProjectilesPerVolley;
	private float m_LastFired;
	
	void Awake()
	{
		m_Transform = transform;
		for(int i = 0; i < mWeaponMounts.Length; i++)
		{
			if(mWeaponMounts[i] == null)
			{
				mWeaponMounts[i] = this;
				break;
			}
		}
	}
	
	/// <summary>
	/// Sets every pooled projectile up for the current weapon set; the ship's damage boost is added
	/// on top. The mount has warheads when the mods give any. Called as a mission (re)starts, so the
	/// mount is ready to fire on the scene clock it starts from.
	/// </summary>
	public void ApplyModsToProjectiles()
	{
		m_ProjectilesPerVolley = 0;
		m_LastFired = -m_FireDelay;
		
		for(int i = 0; i < m_ProjectileManager.m_Projectiles.Length; i++)
		{
			UniversalProjectile universal = m_ProjectileManager.m_Projectiles[i].GetComponent<UniversalProjectile>();
			m_ProjectilesPerVolley = universal.SetAttributesForMods();
			
			if(PlayerShip.mSelf != null)
			{
				m_ProjectileManager.m_Projectiles[i].m_SpriteBase.m_Damage += PlayerShip.mSelf.m_DamageBoost;
			}
		}
		
		m_HasWarheads = m_ProjectilesPerVolley > 0;
	}
	
	void Update()
	{
		if(PauseButton.mGamePaused || PlayerShip.mSelf == null || LevelManager.mSceneInfo == null)
		{
			return;
		}
		
		bool firing = m_GunnerTransform != null ? PlayerShip.mSelf.m_IsAlive : PlayerShip.mSelf.IsFiring;
		if(!firing || !m_HasWarheads || m_LastFired + m_FireDelay > LevelManager.mSceneInfo.m_Time)
		{
			return;
		}
		
		Fire();
	}
	
	void Fire()
	{
		m_LastFired = LevelManager.mSceneInfo.m_Time;
		
		Transform aim = m_GunnerTransform != null ? m_GunnerTransform : m_Transform;
		Vector3 velocity = aim.right * m_ProjectileManager.m_Velocity.magnitude;
		Vector3 launchPosition = m_Transform.position;
		
		if(m_ProjectilesPerVolley > 1)
		{
			m_ProjectileManager.SpawnSpread(velocity, m_SpreadPerProjectile * (m_ProjectilesPerVolley - 1), m_ProjectilesPerVolley, launchPosition);
		}
		else
		{
			m_ProjectileManager.ManualSpawn(velocity, launchPosition);
		}
		
		LevelManager.mSceneInfo.m_ShotsFired++;
	}
}
