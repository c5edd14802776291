using UnityEngine;

/// <summary>
/// An upright rectangle in the game's XY plane, y growing upward, such as the screen bounds
/// CameraHelper keeps. The default value has no area and counts as Empty until bounds are set.
/// </summary>
public struct Rectangle3D
{
	public float m_Left;
	public float m_Top;
	public float m_Right;
	public float m_Bottom;
	/// <summary>
	/// The same rectangle as a box of zero depth at z 0.
	/// </summary>
	public Bounds m_Bounds;

	public Rectangle3D(float left, float top, float right, float bottom)
	{
		m_Left = left;
		m_Top = top;
		m_Right = right;
		m_Bottom = bottom;
		m_Bounds = new Bounds(new Vector3((left + right) * 0.5f, (top + bottom) * 0.5f, 0.0f),
			new Vector3(Mathf.Abs(right - left), Mathf.Abs(top - bottom), 0.0f));
	}

	/// <summary>
	/// Only x and y are checked; a point on an edge is inside.
	/// </summary>
	public bool Contains(Vector3 position)
	{
		return position.x >= m_Left && position.x <= m_Right && position.y >= m_Bottom && position.y <= m_Top;
	}

	public bool NotContains(Vector3 position)
	{
		return !Contains(position);
	}

	public bool Empty
	{
		get { return m_Left == m_Right || m_Top == m_Bottom; }
	}
}
