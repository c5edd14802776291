using UnityEngine;

/// <summary>
/// Fires an enemy's laser beams (its child LaserBeams): each beam warms up for m_FuseLength
/// seconds, then fires for m_FireDuration. While m_FireAutomatically is on and the ship is on
/// screen it fires every m_FireDelay seconds; the beams go out when the ship dies.
/// </summary>
[RequireComponent(typeof(SpriteBase))]
public class EnemyLaserWeaponController : MonoBehaviour
{
	public bool m_FireAutomatically = true;
	/// <summary>
	/// Seconds from one firing to the next, shortened on higher difficulties.
	/// </summary>
	public float m_FireDelay = 4.0f;
	public float m_FuseLength = 0.5f;
	public float m_FireDuration = 1.5f;

	private SpriteBase m_SpriteBase;
	private LaserBeam[] m_LaserBeams;
	private float m_NextFire;

	void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();
		m_LaserBeams = GetComponentsInChildren<LaserBeam>();

		m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
		m_SpriteBase.OnSpriteDetonate += new SpriteBase.OnSpriteDetonate_EventHandler(m_SpriteBase_OnSpriteDetonate);
	}

	void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
	{
		ResetAll();
	}

	void m_SpriteBase_OnSpriteDetonate(SpriteBase sender)
	{
		ResetAll();
	}

	/// <summary>
	/// Stops every beam, including one still warming up, and makes the weapon ready again.
	/// </summary>
	public void ResetAll()
	{
		for (int i = 0; i < m_LaserBeams.Length; i++)
		{
			m_LaserBeams[i].Reset();
		}

		m_NextFire = 0;
	}

	/// <summary>
	/// Fires unless the beams are still warming up or firing, or the delay has not passed.
	/// </summary>
	public void FireLasers()
	{
		if (LevelManager.mSceneInfo.m_Time < m_NextFire)
		{
			return;
		}

		for (int i = 0; i < m_LaserBeams.Length; i++)
		{
			if (m_LaserBeams[i].IsInvokingOrFiring)
			{
				return;
			}
		}

		m_NextFire = LevelManager.mSceneInfo.m_Time + EnemyShip.OffsetWeaponDelaysforDifficulty(m_FireDelay);

		for (int i = 0; i < m_LaserBeams.Length; i++)
		{
			m_LaserBeams[i].InvokeFire(m_FuseLength, m_FireDuration);
		}
	}

	void Update()
	{
		if (PauseButton.mGamePaused)
		{
			return;
		}

		if (m_FireAutomatically && m_SpriteBase.m_HasEnteredScreen && !m_SpriteBase.m_Detonating && PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive)
		{
			FireLasers();
		}
	}
}
