using UnityEngine;

/// <summary>
/// While the ship is on screen it drops one of its children every m_DropDelay seconds; a child
/// appears where the ship is (its spawn source) and flies its own course. When all are out, drops
/// wait for one to come back.
/// </summary>
public class EnemyDropChildController : EnemyChildController
{
	public float m_DropDelay = 2.0f;

	private float m_NextDrop;

	protected override void Awake()
	{
		base.Awake();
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
}
