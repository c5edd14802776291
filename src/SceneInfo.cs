using UnityEngine;
using System.Xml;
using static SharedCode;

/// <summary>
/// The mission's clock and counters, its requirements, and the star goals a run is rated on:
/// ship damage (in health cells, less is better), mission time (less is better) and the share of
/// enemies killed (more is better), three stars each.
/// </summary>
public class SceneInfo
{
	/// <summary>
	/// Scene time: runs while the mission is played and drives spawns, fuses and invokes.
	/// </summary>
	public float m_Time;
	/// <summary>
	/// The time the mission is rated on; it stops once all bosses are dying.
	/// </summary>
	public float m_MissionPlayTime_InSeconds;
	
	public int m_EnemySpawnIndex;
	public float m_EnemyLastSpawn;
	public float m_EnemySpawnWait;
	
	public int m_EnemiesSpawned;
	public int m_EnemiesKilled;
	public int m_PickupsSpawned;
	public int m_Score;
	public int m_ShotsFired;
	/// <summary>
	/// Damage the player ship took this mission, armor included.
	/// </summary>
	public float m_MissionTotalDamage;
	
	public float m_TimeRequirement;
	
	/// <summary>
	/// Only the time requirement is rated (the time row's star goals).
	/// </summary>
	public void SetRequirements(float timeRequirement, int winConditions, int scoreRequirement)
	{
		m_TimeRequirement = timeRequirement;
	}
	
	public void IncrementScore(int points)
	{
		m_Score += points;
	}
	
	/// <summary>
	/// Mission play time as mm:ss, e.g. 75.4 seconds gives "01:15".
	/// </summary>
	public string MissionTimeFormatted
	{
		get { return FormatTime(m_MissionPlayTime_InSeconds); }
	}
	
	static string FormatTime(float seconds)
	{
		int total = (int)seconds;
		return (total / 60).ToString("00") + ":" + (total % 60).ToString("00");
	}
	
	/// <summary>
	/// Enemies killed as a whole percentage of those spawned; 0 before any spawned, at most 100.
	/// </summary>
	public int PartialKillPercentageValue
	{
		get
		{
			if(m_EnemiesSpawned <= 0)
			{
				return 0;
			}
			return Mathf.Min(100, m_EnemiesKilled * 100 / m_EnemiesSpawned);
		}
	}
	
	public string PartialKillPercentage
	{
		get { return PartialKillPercentageValue + "%"; }
	}
	
	/// <summary>
	/// Ship damage in health cells, rounded.
	/// </summary>
	int DamageCells
	{
		get { return m_MissionTotalDamage > 0 ? Mathf.RoundToInt(m_MissionTotalDamage / PlayerHealthMeter3D.mHealthPerBlock) : 0; }
	}
	
	/// <summary>
	/// The goals for three, two and one star, in that order. Time goals follow the mission's time
	/// requirement: 1.25, 1.5 and 2 times it.
	/// </summary>
	public float[] GetStarGoals(MissionMapStarRow.RowType rowType)
	{
		switch(rowType)
		{
			case MissionMapStarRow.RowType.Health:
				return new float[] { 1f, 4f, 8f };
			case MissionMapStarRow.RowType.Time:
				return new float[] { m_TimeRequirement * 1.25f, m_TimeRequirement * 1.5f, m_TimeRequirement * 2f };
			case MissionMapStarRow.RowType.Kills:
				return new float[] { 90f, 75f, 50f };
		}
		return new float[] { 0f, 0f, 0f };
	}
	
	/// <summary>
	/// One star per goal met: at most the goal for damage and time, at least the goal for kills.
	/// </summary>
	public static int GetStarCountForTypeAndValue(MissionMapStarRow.RowType rowType, float[] goals, float value)
	{
		int stars = 0;
		for(int i = 0; i < goals.Length; i++)
		{
			if(rowType == MissionMapStarRow.RowType.Kills ? value >= goals[i] : value <= goals[i])
			{
				stars++;
			}
		}
		return stars;
	}
	
	float GetValueForType(MissionMapStarRow.RowType rowType)
	{
		switch(rowType)
		{
			case MissionMapStarRow.RowType.Health:
				return DamageCells;
			case MissionMapStarRow.RowType.Time:
				return m_MissionPlayTime_InSeconds;
			case MissionMapStarRow.RowType.Kills:
				return PartialKillPercentageValue;
		}
		return 0f;
	}
	
	public int GetStarCountForType(MissionMapStarRow.RowType rowType)
	{
		return GetStarCountForTypeAndValue(rowType, GetStarGoals(rowType), GetValueForType(rowType));
	}
	
	static string GetRowPrefix(MissionMapStarRow.RowType rowType)
	{
		switch(rowType)
		{
			case MissionMapStarRow.RowType.Health:
				return "DMG: ";
			case MissionMapStarRow.RowType.Time:
				return "TIME: ";
			case MissionMapStarRow.RowType.Kills:
				return "KILLS: ";
		}
		return string.Empty;
	}
	
	/// <summary>
	/// The stored result of a mission's row, as the mission map shows it: caption and stars, "N/A"
	/// with no stars when the mission was never completed.
	/// </summary>
	public static void GetMissionStatForRowType(MissionMap.Missions mission, MissionMapStarRow.RowType rowType, out string text, out int stars)
	{
		XmlNode node = PlayerInfo.GetMissionNode(mission);
		string value = node.GetAttributeValue("Value" + rowType);
		
		text = GetRowPrefix(rowType) + (value.Length > 0 ? value : "N/A");
		stars = node.GetAttributeValue("Stars" + rowType).ParseInt();
	}
	
	/// <summary>
	/// This run's result for a row as the mission summary types it: the value, the goals as text
	/// (three stars first), the stars earned, and the stars already stored in the mission's node.
	/// </summary>
	public void GetMissionStatValuesForRowType(MissionMap.Missions mission, MissionMapStarRow.RowType rowType, out string value, out string[] goals, out int stars, out int existingStars, XmlNode node)
	{
		float[] goalValues = GetStarGoals(rowType);
		goals = new string[goalValues.Length];
		
		switch(rowType)
		{
			case MissionMapStarRow.RowType.Health:
				value = DamageCells.ToString("n0") + " cells";
				for(int i = 0; i < goalValues.Length; i++)
				{
					goals[i] = goalValues[i].ToString("n0");
				}
				break;
			case MissionMapStarRow.RowType.Time:
				value = MissionTimeFormatted;
				for(int i = 0; i < goalValues.Length; i++)
				{
					goals[i] = FormatTime(goalValues[i]);
				}
				break;
			default:
				value = PartialKillPercentageValue + "%";
				for(int i = 0; i < goalValues.Length; i++)
				{
					goals[i] = goalValues[i].ToString("n0") + "%";
				}
				break;
		}
		
		stars = GetStarCountForType(rowType);
		existingStars = node != null ? node.GetAttributeValue("Stars" + rowType).ParseInt() : 0;
	}
	
	/// <summary>
	/// Replaces target with a copy of this one.
	/// </summary>
	public void CopyTo(ref SceneInfo target)
	{
		target = (SceneInfo)MemberwiseClone();
	}
}
