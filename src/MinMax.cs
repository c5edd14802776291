using UnityEngine;

/// <summary>
/// A whole-number range set in the inspector, e.g. how many asteroids a burst holds.
/// </summary>
[System.Serializable]
public class MinMax
{
	public int m_Min;
	public int m_Max;

	/// <summary>
	/// Both ends can come up: 3 to 5 gives 3, 4 or 5.
	/// </summary>
	public int RandomInt
	{
		get { return Random.Range(m_Min, m_Max + 1); }
	}
}
