using UnityEngine;

/// <summary>
/// The laser cannon mount: while the player fires, its beams burn along the ship when laser
/// warheads are fitted in the current weapon set. Each warhead fitted lights one more beam, the
/// damage enhancers strengthen them, and player beams score their kills.
/// </summary>
public class WeaponMount_Lasers : MonoBehaviour
{
	/// <summary>
	/// Every laser mount in the scene; a mount takes the first free (or destroyed) slot when it
	/// wakes.
	/// </summary>
	public static WeaponMount_Lasers[] mWeaponMount_Lasers = new WeaponMount_Lasers[4];
	
	public LaserBeam[] m_LaserBeams;
	
	[HideInInspector]
	public bool m_HasWarheads;
	
	private int m_ActiveBeams;
	
	void Awake()
	{
		for(int i = 0; i < mWeaponMount_Lasers.Length; i++)
		{
			if(mWeaponMount_Lasers[i] == null)
			{
				mWeaponMount_Lasers[i] = this;
				break;
			}
		}
	}
	
	public void ApplyModsToProjectiles()
	{
		int set = (int)LevelManager.mPlayerInfo.m_CurrentWeaponSet;
		int warheads = LevelManager.mPlayerInfo.m_WeaponModifiers[set, (int)WeaponButton.WeaponType.Warhead_Cannon_Laser];
		int damageMods = LevelManager.mPlayerInfo.m_WeaponModifiers[set, (int)WeaponButton.WeaponType.Enhancer_Laser_Damage];
		
		int damage = UniversalProjectile.GetDamageForWardhead(WeaponButton.WeaponType.Warhead_Cannon_Laser)
			+ damageMods * UniversalProjectile.GetDamageForDamageEnhancer(WeaponButton.WeaponType.Enhancer_Laser_Damage);
		if(PlayerShip.mSelf != null)
		{
			damage += PlayerShip.mSelf.m_DamageBoost;
		}
		
		m_ActiveBeams = Mathf.Min(warheads, m_LaserBeams.Length);
		for(int i = 0; i < m_LaserBeams.Length; i++)
		{
			m_LaserBeams[i].m_Damage = damage;
			m_LaserBeams[i].m_ApplyPoints = true;
			m_LaserBeams[i].StopConstantFire();
		}
		
		m_HasWarheads = m_ActiveBeams > 0;
	}
	
	void Update()
	{
		bool firing = PlayerShip.mSelf != null && PlayerShip.mSelf.IsFiring;
		for(int i = 0; i < m_LaserBeams.Length; i++)
		{
			if(firing && i < m_ActiveBeams)
			{
				if(!m_LaserBeams[i].IsFiring)
				{
					m_LaserBeams[i].FireConstant();
				}
			}
			else if(m_LaserBeams[i].IsFiring)
			{
				m_LaserBeams[i].StopConstantFire();
			}
		}
	}
	
	void OnDisable()
	{
		for(int i = 0; i < m_LaserBeams.Length; i++)
		{
			m_LaserBeams[i].StopConstantFire();
		}
	}
}
