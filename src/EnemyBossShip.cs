using UnityEngine;

/// <summary>
/// A boss: its own SpriteBase (on the EnemyBoss layer) plus the enemy ships mounted on it as
/// children, which ride with it and are spawned, killed and reset with it. Its movement comes from
/// its Animation, which plays while it is out and pauses with the game. When the boss is killed its
/// children go first, so the mission counts only bosses when it checks whether all are dead.
/// </summary>
[RequireComponent(typeof(SpriteBase))]
public class EnemyBossShip : MonoBehaviour
{
	[HideInInspector]
	public SpriteBase m_SpriteBase;
	[HideInInspector]
	public EnemyShip[] m_EnemyShipChildren;

	private Transform m_Transform;
	private Vector3[] m_ChildLocalPositions;
	private Animation m_Animation;

	void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();
		m_Transform = transform;
		m_Animation = GetComponent<Animation>();

		m_EnemyShipChildren = GetComponentsInChildren<EnemyShip>();
		m_ChildLocalPositions = new Vector3[m_EnemyShipChildren.Length];
		for (int i = 0; i < m_EnemyShipChildren.Length; i++)
		{
			m_ChildLocalPositions[i] = m_EnemyShipChildren[i].transform.localPosition;
		}

		m_SpriteBase.OnSpriteDetonate += new SpriteBase.OnSpriteDetonate_EventHandler(m_SpriteBase_OnSpriteDetonate);
		m_SpriteBase.OnSpriteKill += new SpriteBase.OnSpriteKill_EventHandler(m_SpriteBase_OnSpriteKill);
	}

	void m_SpriteBase_OnSpriteDetonate(SpriteBase sender)
	{
		// The mounted ships blow up with the boss.
		for (int i = 0; i < m_EnemyShipChildren.Length; i++)
		{
			m_EnemyShipChildren[i].m_SpriteBase.Detonate();
		}
	}

	void m_SpriteBase_OnSpriteKill(SpriteBase sender)
	{
		KillChildren();

		if (m_Animation != null)
		{
			m_Animation.Stop();
		}
	}

	void KillChildren()
	{
		for (int i = 0; i < m_EnemyShipChildren.Length; i++)
		{
			m_EnemyShipChildren[i].m_SpriteBase.Kill();
		}
	}

	public void Spawn(Vector3 position, float spawnDelay)
	{
		// Taken out of the pool at once, so the manager does not hand it out again while it waits.
		m_SpriteBase.m_Available = false;
		m_Transform.position = position;

		if (spawnDelay > 0.0f)
		{
			Invoke("SpawnBoss", spawnDelay);
		}
		else
		{
			SpawnBoss();
		}
	}

	void SpawnBoss()
	{
		m_SpriteBase.Spawn();

		for (int i = 0; i < m_EnemyShipChildren.Length; i++)
		{
			// Children keep their places on the boss and move only with it.
			m_EnemyShipChildren[i].m_ShipDirection = Vector3.zero;
			m_EnemyShipChildren[i].SpawnLocal(m_ChildLocalPositions[i]);
		}

		if (m_Animation != null)
		{
			m_Animation.Rewind();
			m_Animation.Play();
		}
	}

	/// <summary>
	/// Drops a pending spawn and puts the children back in their default state; BossManager kills
	/// the boss itself first.
	/// </summary>
	public void ResetAll()
	{
		CancelInvoke("SpawnBoss");
		KillChildren();

		for (int i = 0; i < m_EnemyShipChildren.Length; i++)
		{
			m_EnemyShipChildren[i].ResetAll();
		}

		if (m_Animation != null)
		{
			m_Animation.Stop();
		}
	}

	public void PauseAnimation()
	{
		if (m_Animation != null)
		{
			m_Animation[m_Animation.clip.name].speed = 0.0f;
		}
	}

	public void ResumeAnimation()
	{
		if (m_Animation != null)
		{
			m_Animation[m_Animation.clip.name].speed = 1.0f;
		}
	}
}
