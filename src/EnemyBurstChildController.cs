using UnityEngine;

/// <summary>
/// When the ship blows up, its children burst out from where it died, spaced evenly around a
/// circle, and start seeking after m_SeekFuse seconds (EnemyShip.QueueSeek).
/// </summary>
public class EnemyBurstChildController : EnemyChildController
{
	/// <summary>
	/// Per 1/60 second frame.
	/// </summary>
	public float m_ChildSpeed = 0.05f;
	public float m_SeekFuse = 0.5f;

	private Vector3[] m_Velocities;

	protected override void Awake()
	{
		base.Awake();
		m_SpriteBase.OnSpriteDetonate += new SpriteBase.OnSpriteDetonate_EventHandler(m_SpriteBase_OnSpriteDetonate);
	}

	void m_SpriteBase_OnSpriteDetonate(SpriteBase sender)
	{
		SharedCode.GetSpreadVelocities(new Vector3(m_ChildSpeed, 0.0f, 0.0f), m_TotalChildren, 360.0f, ref m_Velocities);

		for (int i = 0; i < m_Children.Length; i++)
		{
			// Children still out from an earlier burst are left where they are.
			if (m_Children[i].m_SpriteBase.m_Available)
			{
				m_Children[i].Spawn(m_SpriteBase.m_Transform.position, 0.0f, m_Velocities[i]);
				m_Children[i].QueueSeek(m_SeekFuse);
			}
		}
	}
}
