using UnityEngine;

/// <summary>
/// A turret on an enemy ship (a child object, shown and hidden with the ship by EnemyShip): it turns
/// about z toward the living player, carrying the weapons mounted on it.
/// </summary>
public class EnemyTurretController : MonoBehaviour
{
	/// <summary>
	/// Degrees per second.
	/// </summary>
	public float m_TurnSpeed = 90.0f;

	private Transform m_Transform;

	void Awake()
	{
		m_Transform = transform;
	}

	void Update()
	{
		if (PauseButton.mGamePaused)
		{
			return;
		}

		if (PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive)
		{
			SharedCode.RotateZTowardsObject(m_Transform, PlayerShip.mSelf.m_Transform, m_TurnSpeed);
		}
	}
}
