using UnityEngine;

/// <summary>
/// A range of seconds or other amounts set in the inspector, e.g. the gap between asteroid bursts.
/// </summary>
[System.Serializable]
public class MinMaxF
{
	public float m_Min;
	public float m_Max;

	public float RandomF
	{
		get { return Random.Range(m_Min, m_Max); }
	}
}
