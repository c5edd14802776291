using UnityEngine;

/// <summary>
/// The child ships an enemy ship lets out (EnemyBurstChildController, EnemyDropChildController):
/// its own pool, made once when it wakes, all put back by ResetAll.
/// </summary>
[RequireComponent(typeof(EnemyShip))]
public abstract class EnemyChildController : MonoBehaviour
{
	public EnemyShip m_ChildPrefab;
	public int m_TotalChildren = 3;

	protected EnemyShip[] m_Children;
	protected SpriteBase m_SpriteBase;

	protected virtual void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();

		m_Children = new EnemyShip[m_TotalChildren];
		for (int i = 0; i < m_TotalChildren; i++)
		{
			m_Children[i] = (EnemyShip)Instantiate(m_ChildPrefab);
			m_Children[i].gameObject.SetActive(false);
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
