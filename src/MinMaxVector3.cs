using UnityEngine;

/// <summary>
/// A box of vectors set in the inspector, e.g. the velocities or spawn offsets a manager picks
/// from.
/// </summary>
[System.Serializable]
public class MinMaxVector3
{
	public Vector3 m_Min;
	public Vector3 m_Max;

	/// <summary>
	/// Each axis is drawn on its own between its min and max.
	/// </summary>
	public Vector3 RandomVector3
	{
		get { return new Vector3(Random.Range(m_Min.x, m_Max.x), Random.Range(m_Min.y, m_Max.y), Random.Range(m_Min.z, m_Max.z)); }
	}
}
