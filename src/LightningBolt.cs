using UnityEngine;

/// <summary>
/// A bolt drawn between two points (e.g. the two ships of a lightning bridger group). While it is on
/// and both ends are out, it hurts the player ship where it crosses the bolt, at most once per
/// m_HitGap seconds, as a laser beam does. LightningBoltController switches it.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class LightningBolt : MonoBehaviour
{
	public Transform m_Start;
	public Transform m_End;
	public int m_Damage = 10;
	public float m_HitGap = 0.25f;

	private LineRenderer m_LineRenderer;
	private bool m_On;
	private float m_LastHit;

	void Awake()
	{
		m_LineRenderer = GetComponent<LineRenderer>();
		m_LineRenderer.SetVertexCount(2);
		m_LineRenderer.enabled = false;
	}

	public void Toggle(bool enable)
	{
		m_On = enable;
		m_LineRenderer.enabled = enable;
	}

	void Update()
	{
		if (PauseButton.mGamePaused)
		{
			return;
		}

		bool live = m_On && m_Start.gameObject.activeInHierarchy && m_End.gameObject.activeInHierarchy;
		m_LineRenderer.enabled = live;
		if (!live)
		{
			return;
		}

		Vector3 start = m_Start.position;
		Vector3 end = m_End.position;
		m_LineRenderer.SetPosition(0, start);
		m_LineRenderer.SetPosition(1, end);

		start.z = 0;
		end.z = 0;
		RaycastHit hit;
		if (Physics.Raycast(start, end - start, out hit, Vector3.Distance(start, end), 1 << LayerMask.NameToLayer("Player")))
		{
			SpriteBase spriteBase = hit.transform.GetComponent<SpriteBase>();

			if (spriteBase != null && spriteBase.m_LayerName == "Player" && !spriteBase.IsPlayerShieldEnabled
				&& m_LastHit + m_HitGap < LevelManager.mSceneInfo.m_Time)
			{
				m_LastHit = LevelManager.mSceneInfo.m_Time;

				if (spriteBase.ApplyDamage(m_Damage))
				{
					spriteBase.Detonate();
				}
			}
		}
	}
}
