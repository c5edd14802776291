using UnityEngine;

/// <summary>
/// Background panels laid end to end along x that scroll left; a panel that has moved a whole
/// panel past the strip's left end jumps to its right end, so the strip never runs out.
/// </summary>
public class ScrollingBackground : MonoBehaviour
{
	/// <summary>
	/// Set by a pattern mission (PatternSpawnManager.Start) so the scroll speeds up with scene time;
	/// 0 keeps the plain speed. Cleared when a background wakes, so it does not carry into the next
	/// scene.
	/// </summary>
	public static float mAcceleration = 0;

	public Transform[] m_Panels;
	/// <summary>
	/// Units per second.
	/// </summary>
	public float m_Speed = 0.5f;

	private Vector3[] m_InitialPositions;
	private float m_PanelWidth;
	private float m_LeftEnd;

	void Awake()
	{
		mAcceleration = 0;

		m_InitialPositions = new Vector3[m_Panels.Length];
		m_LeftEnd = float.MaxValue;
		for (int i = 0; i < m_Panels.Length; i++)
		{
			m_InitialPositions[i] = m_Panels[i].position;
			m_LeftEnd = Mathf.Min(m_LeftEnd, m_InitialPositions[i].x);
		}

		// Panels share one width: the gap between the first two as placed in the scene.
		if (m_Panels.Length > 1)
		{
			m_PanelWidth = Mathf.Abs(m_InitialPositions[1].x - m_InitialPositions[0].x);
		}
	}

	/// <summary>
	/// Puts every panel back where the scene placed it.
	/// </summary>
	public void ResetPosition()
	{
		for (int i = 0; i < m_Panels.Length; i++)
		{
			m_Panels[i].position = m_InitialPositions[i];
		}
	}

	void Update()
	{
		if (PauseButton.mGamePaused)
		{
			return;
		}

		float speed = m_Speed;
		if (mAcceleration != 0 && LevelManager.mSceneInfo != null)
		{
			// E.g. acceleration 0.1 at scene time 10 doubles the speed.
			speed *= 1 + LevelManager.mSceneInfo.m_Time * mAcceleration;
		}

		for (int i = 0; i < m_Panels.Length; i++)
		{
			Vector3 position = m_Panels[i].position;
			position.x -= speed * Time.deltaTime;

			if (position.x < m_LeftEnd - m_PanelWidth)
			{
				position.x += m_PanelWidth * m_Panels.Length;
			}

			m_Panels[i].position = position;
		}
	}
}
