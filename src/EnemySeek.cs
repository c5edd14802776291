using UnityEngine;

/// <summary>
/// Steers the ship toward its target (the player, found again whenever it is lost) at m_TurnSpeed
/// degrees per second, keeping the speed it spawned with, and fires when the target is within
/// m_FireRadius degrees of its nose unless m_DisableFiring is set (e.g. by EnemyOrbit, which fires
/// itself). Other scripts switch seeking off and on through enabled.
/// </summary>
[RequireComponent(typeof(EnemyShip))]
public class EnemySeek : MonoBehaviour
{
	public SpriteBase m_Target;
	public float m_TurnSpeed = 50.0f;
	public float m_FireRadius = 15.0f;
	public bool m_DisableFiring;

	private EnemyShip m_EnemyShip;
	private float m_Speed;

	void Awake()
	{
		m_EnemyShip = GetComponent<EnemyShip>();

		// As EnemySeekAndDodge: 25% more turn speed per unit of the difficulty multiplier.
		m_TurnSpeed += (m_TurnSpeed * 0.25f) * MissionSpawnManager.DifficultyMultiplier;
	}

	void OnSpawn()
	{
		enabled = true;
		m_Target = null;
		m_Speed = m_EnemyShip.m_SpriteBase.Direction.magnitude;
		// Seeking ships fire when aimed, not on a timer.
		if (m_EnemyShip.m_PrimaryWeapon != null)
			m_EnemyShip.m_PrimaryWeapon.m_FireAutomatically = false;
	}

	void OnDetonate()
	{
		m_Target = null;
		enabled = false;
	}

	void OnKill()
	{
		m_Target = null;
		enabled = false;
	}

	void Update()
	{
		if (PauseButton.mGamePaused)
		{
			return;
		}

		if (m_Target == null || !m_Target.gameObject.activeInHierarchy)
		{
			m_Target = (PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive) ? PlayerShip.mSelf.m_SpriteBase : null;
			if (m_Target == null)
			{
				return;
			}
		}

		Transform shipTransform = m_EnemyShip.m_SpriteBase.m_Transform;
		float degreesRemaining = SharedCode.RotateZTowardsObject(shipTransform, m_Target.m_Transform, m_TurnSpeed);

		if (!m_DisableFiring && Mathf.Abs(degreesRemaining) < m_FireRadius)
		{
			m_EnemyShip.FirePrimaryWeapons();
		}

		// The ship flies where it now faces.
		m_EnemyShip.m_SpriteBase.SetDirection(SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(shipTransform.eulerAngles.z)) * m_Speed);
	}
}
