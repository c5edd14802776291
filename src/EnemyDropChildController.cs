using UnityEngine;

/// <summary>
/// While the ship is on screen it drops one of its children every m_DropDelay seconds; a child
/// appears where the ship is and flies its own course. The children are the ship's own pool, made
/// once; when all are out, drops wait for one to come back.
/// </summary>
[RequireComponent(typeof(EnemyShip))]
public class EnemyDropChildController : MonoBehaviour
{
	public EnemyShip m_ChildPrefab;
	public int m_TotalChildren = 3;
	public float m_DropDelay = 2.0f;

	private EnemyShip[] m_Children;
	private SpriteBase m_SpriteBase;
	private float m_NextDrop;

	void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();

		m_Children = new EnemyShip[m_TotalChildren];
		for (int i = 0; i < m_TotalChildren; i++)
		{
			m_Children[i] = (EnemyShip)Instantiate(m_ChildPrefab);
			m_Children[i].gameObject.SetActive(false);
		}

		m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
	}

	void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
	{
		m_NextDrop = LevelManager.mSceneInfo.m_Time + m_DropDelay;
	}

	void Update()
	{
		if (PauseButton.mGamePaused || !m_SpriteBase.m_HasEnteredScreen || m_SpriteBase.m_Detonating || LevelManager.mSceneInfo.m_Time < m_NextDrop)
		{
			return;
		}

		for (int i = 0; i < m_Children.Length; i++)
		{
			if (m_Children[i].m_SpriteBase.m_Available)
			{
				m_Children[i].m_SpawnSource = m_SpriteBase.m_Transform;
				m_Children[i].Spawn(m_SpriteBase.m_Transform.position);
				m_NextDrop = LevelManager.mSceneInfo.m_Time + m_DropDelay;
				break;
			}
		}
	}

	/// <summary>
	/// Returns every child to the pool.
	/// </summary>
	public void ResetAll()
	{
		for (int i = 0; i < m_Children.Length; i++)
		{
			m_Children[i].m_SpriteBase.Kill();
			m_Children[i].ResetAll();
		}
	}
}
