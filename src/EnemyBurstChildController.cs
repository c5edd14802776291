using UnityEngine;

/// <summary>
/// When the ship blows up, its children burst out from where it died, spaced evenly around a
/// circle, and start seeking after m_SeekFuse seconds (EnemyShip.QueueSeek). The children are the
/// ship's own pool, made once.
/// </summary>
[RequireComponent(typeof(EnemyShip))]
public class EnemyBurstChildController : MonoBehaviour
{
	public EnemyShip m_ChildPrefab;
	public int m_TotalChildren = 4;
	/// <summary>
	/// Per 1/60 second frame.
	/// </summary>
	public float m_ChildSpeed = 0.05f;
	public float m_SeekFuse = 0.5f;

	private EnemyShip[] m_Children;
	private Vector3[] m_Velocities;
	private SpriteBase m_SpriteBase;

	void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();

		m_Children = new EnemyShip[m_TotalChildren];
		for (int i = 0; i < m_TotalChildren; i++)
		{
			m_Children[i] = (EnemyShip)Instantiate(m_ChildPrefab);
			m_Children[i].gameObject.SetActive(false);
		}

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

	public void ResetAll()
	{
		for (int i = 0; i < m_Children.Length; i++)
		{
			m_Children[i].m_SpriteBase.Kill();
			m_Children[i].ResetAll();
		}
	}
}
