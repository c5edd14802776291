using UnityEngine;

/// <summary>
/// Fires an enemy's projectiles through its ProjectileManager (a child by default), at the speed of
/// the manager's m_Velocity: a volley of m_ShotsPerVolley shots m_ShotGap seconds apart, aimed at
/// the player or straight ahead, each shot a single projectile or a spread. It fires on its own
/// every m_FireDelay seconds while m_FireAutomatically is on and the ship is on screen; scripts that
/// steer the ship (seek, orbit, break away) turn that off and call FirePrimaryWeapons, which keeps
/// to the same delay.
/// </summary>
[RequireComponent(typeof(SpriteBase))]
public class EnemyPrimaryWeaponController : MonoBehaviour
{
	public ProjectileManager m_ProjectileManager;
	public bool m_FireAutomatically = true;
	/// <summary>
	/// Seconds from one volley to the next, shortened on higher difficulties.
	/// </summary>
	public float m_FireDelay = 2.0f;
	public int m_ShotsPerVolley = 1;
	public float m_ShotGap = 0.2f;
	public bool m_AimAtPlayer = true;
	/// <summary>
	/// Largest turn in degrees from the ship's facing toward the player when aiming.
	/// </summary>
	public float m_MaxAimDeviation = 45.0f;
	/// <summary>
	/// More than one makes each shot a fan of this many projectiles over m_SpreadAngle degrees.
	/// </summary>
	public int m_SpreadShots = 1;
	public float m_SpreadAngle = 30.0f;

	private SpriteBase m_SpriteBase;
	private float m_NextVolley;
	private int m_InvokedShotsPending;

	void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();

		if (m_ProjectileManager == null)
		{
			m_ProjectileManager = GetComponentInChildren<ProjectileManager>();
		}

		// Only this controller decides when the manager fires.
		if (m_ProjectileManager != null)
		{
			m_ProjectileManager.m_ManageSpawnType = ProjectileManager.ManageSpawnType.Manual;
		}

		m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
	}

	void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
	{
		// A fresh ship may fire at once.
		ResetAll();
	}

	/// <summary>
	/// Shots of the current volley still waiting to go out.
	/// </summary>
	public int InvokedShotsPending
	{
		get { return m_InvokedShotsPending; }
	}

	/// <summary>
	/// Drops the shots still queued and makes the weapon ready again.
	/// </summary>
	public void ResetAll()
	{
		CancelInvoke("FireShot");
		m_InvokedShotsPending = 0;
		m_NextVolley = 0;
	}

	/// <summary>
	/// Starts a volley unless the last one is still going out or the delay has not passed.
	/// </summary>
	public void FirePrimaryWeapons()
	{
		if (m_InvokedShotsPending > 0 || LevelManager.mSceneInfo.m_Time < m_NextVolley)
		{
			return;
		}

		m_NextVolley = LevelManager.mSceneInfo.m_Time + EnemyShip.OffsetWeaponDelaysforDifficulty(m_FireDelay);

		FireShot();

		for (int i = 1; i < m_ShotsPerVolley; i++)
		{
			m_InvokedShotsPending++;
			Invoke("FireShot", i * m_ShotGap);
		}
	}

	void FireShot()
	{
		if (m_InvokedShotsPending > 0)
		{
			m_InvokedShotsPending--;
		}

		// A ship that died or went back to its pool meanwhile does not fire.
		if (m_ProjectileManager == null || m_SpriteBase.m_Available || m_SpriteBase.m_Detonating)
		{
			return;
		}

		Vector3 launchPosition = m_ProjectileManager.m_Transform.position;
		launchPosition.z = 0;
		float speed = m_ProjectileManager.m_Velocity.magnitude;
		float facing = SharedCode.DegreesToRadians(m_SpriteBase.m_Transform.eulerAngles.z);

		if (m_SpreadShots > 1)
		{
			Vector3 velocity = SharedCode.CalculateVelocity3DFromAngle(facing) * speed;
			if (m_AimAtPlayer && PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive)
			{
				velocity = SharedCode.CalculateVelocity2D(PlayerShip.mSelf.m_Transform.position, launchPosition, speed);
			}
			m_ProjectileManager.SpawnSpread(velocity, m_SpreadAngle, m_SpreadShots, launchPosition);
		}
		else if (m_AimAtPlayer && PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive)
		{
			m_ProjectileManager.ManualSpawnAimed(PlayerShip.mSelf.m_Transform.position, launchPosition, speed, facing, m_MaxAimDeviation);
		}
		else
		{
			m_ProjectileManager.ManualSpawn(SharedCode.CalculateVelocity3DFromAngle(facing) * speed, launchPosition);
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
			FirePrimaryWeapons();
		}
	}

	void OnDisable()
	{
		CancelInvoke("FireShot");
		m_InvokedShotsPending = 0;
	}
}
