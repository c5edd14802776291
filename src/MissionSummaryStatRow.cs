/*
 * Animates one results row as a chain of typing texts. SetValues stores a caption chosen by row
 * type, the value, star counts and the goals. RunRow hides the stars and types the caption, then
 * the value, then "Goals:", then each goal value. When the goal caption finishes, the stars are
 * colored and any newly earned stars are awarded. Each finished goal value reveals one star, and
 * after the last goal value the row raises OnRowComplete.
 */
using UnityEngine;

public class MissionSummaryStatRow : MonoBehaviour
{
	public MissionMapStarRow.RowType m_RowType;
	public Color m_StarEmptyColor = Color.gray;
	public MeshRenderer[] m_Stars;
	public TypingText m_TypingText_Caption;
	public TypingText m_TypingText_Value;
	public TypingText m_TypingText_GoalCaption;
	public TypingText[] m_TypingText_GoalValues;

	MeshRenderer[] m_MeshRenderers;
	string m_Caption = string.Empty;
	string m_Value = string.Empty;
	int m_StarCount;
	int m_StarsExisting;
	Color m_StarfilledColor;
	bool m_RowEnabled;

	string[] m_Goals;
	int m_GoalValueIndex;

	public delegate void OnRowComplete_EventHandler(MissionSummaryStatRow sender);
	public event OnRowComplete_EventHandler OnRowComplete;

	// Use this for initialization
	void Awake () 
	{
		m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();

		// Filled color comes from the first star's material, so m_Stars must be non-empty when
		// Awake runs.
		m_StarfilledColor = m_Stars [0].GetComponent<Renderer> ().material.color;
		m_TypingText_Caption.OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(m_TypingText_Caption_OnTypingComplete);
		m_TypingText_GoalCaption.OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(m_TypingText_GoalCaption_OnTypingComplete);
		m_TypingText_Value.OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(m_TypingText_Value_OnTypingComplete);

		for (int i = 0; i < m_TypingText_GoalValues.Length; i++) 
		{
			// All goal values share one handler; m_GoalValueIndex tracks which one just finished.
			m_TypingText_GoalValues [i].OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(MissionSummaryStatRow_OnTypingComplete);
		}
	}

	void MissionSummaryStatRow_OnTypingComplete (TypingText sender)
	{
		// One star appears per finished goal. With three goals: index 0 finishing reveals star 0
		// and types goal 1, and so on. When index 2 finishes, the index becomes 3, no goal is
		// left, and the row completes.
		if (m_GoalValueIndex < m_Stars.Length) {

			m_Stars [m_GoalValueIndex].enabled = true;
		}
		m_GoalValueIndex ++;

		if (m_GoalValueIndex < m_TypingText_GoalValues.Length) {
			m_TypingText_GoalValues [m_GoalValueIndex].SetText (m_Goals [m_GoalValueIndex]);
		} 
		else 
		{
			if (OnRowComplete != null)
				OnRowComplete (this);
		}
	}

	void m_TypingText_GoalCaption_OnTypingComplete (TypingText sender)
	{
		// Coloring and rewarding stars here means the reward is granted as the goal list starts
		// typing.
		SetStarCount (m_StarCount, m_StarsExisting);
		m_GoalValueIndex = 0;
		// The goal-value chain starts at index 0 after every run.
		m_TypingText_GoalValues [m_GoalValueIndex].SetText (m_Goals [m_GoalValueIndex]);
	}

	void m_TypingText_Caption_OnTypingComplete (TypingText sender)
	{
		m_TypingText_Value.SetText (m_Value);
	}
	void m_TypingText_Value_OnTypingComplete (TypingText sender)
	{
		m_TypingText_GoalCaption.SetText ("Goals:");
	}
	public void SetValues (string value, string[] goals, int starCount, int starsExisting)
	{

		// ClearRow awards nothing, because SetStarCount(0, 0) skips the reward step.
		ClearRow ();
		switch (m_RowType) {
		case MissionMapStarRow.RowType.Health:
			m_Caption = "Ship Damage:";
			break;
		case MissionMapStarRow.RowType.Time:
			m_Caption = "Mission Time:";
			break;
		case MissionMapStarRow.RowType.Kills:
			m_Caption = "Enemies Killed:";
			break;
		default:
			break;
		}

		m_Value = value;
		m_StarCount = starCount;
		m_StarsExisting = starsExisting;

		m_Goals = new string[3];
		// Goals are shown in reverse order, so goals must have at least three entries.
		m_Goals [0] = goals [2];
		m_Goals [1] = goals [1];
		m_Goals [2] = goals [0];
	}

	public int StarCount
	{
		get{ return m_StarCount; }
	}

	public TypingText TypingText
	{
		get{ return m_TypingText_Caption; }
	}

	public void SetStarCount(int count, int existingStars)
	{
		m_StarCount = count;

		for (int i = 0; i < m_Stars.Length; i++) 
		{
			// Stars below the count are filled and the rest use the empty color; a count of 2
			// fills stars 0 and 1.
			m_Stars [i].material.color = i < m_StarCount ? m_StarfilledColor : m_StarEmptyColor;
		}

		// m_StarsExisting is only updated when the count is above zero.
		if (m_StarCount > 0) 
		{
			m_StarsExisting = existingStars;
			// Only stars beyond those already held are rewarded. For 3 earned and 1 existing, 2
			// stars go to the leaderboard stat and the score rises by 2 × 1000 ×
			// DifficultyMultiplier.
			int stars = m_StarCount - m_StarsExisting;
			if (stars > 0) 
			{
				SharedCode.LeaderBoardStats.IncrementValue (SharedCode.LeaderBoardStats.StatType.stars, stars);
				LevelManager.mSceneInfo.IncrementScore ((int)(stars * 1000 * MissionSpawnManager.DifficultyMultiplier));
			}

		}
	}
	public void RunRow()
	{
		foreach (MeshRenderer mesh in m_Stars) 
		{
			mesh.enabled = false;
		}
		// A disabled row calls the value-finished handler directly, so it jumps straight to typing
		// "Goals:".
		if (m_RowEnabled) 
		{
			m_TypingText_Caption.SetText (m_Caption);
		} else {
			m_TypingText_Value_OnTypingComplete(m_TypingText_Value);
		}
	}
	public void ClearRow()
	{
		SetStarCount (0, 0);
		m_TypingText_Caption.SetText (string.Empty);
		m_TypingText_GoalCaption.SetText (string.Empty);
		m_TypingText_Value.SetText (string.Empty);
		for (int i = 0; i < m_TypingText_GoalValues.Length; i++) {
			m_TypingText_GoalValues[i].SetText(string.Empty);
		}
	}

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Sets renderers, the enabled flag and the active state together. Stars are always hidden here
	/// and only appear as goal values finish typing.
	/// </summary>
	public void Toggle(bool show)
	{
		foreach (MeshRenderer meshRenderer in m_MeshRenderers) 
		{
			meshRenderer.enabled = show;
		}
		m_RowEnabled = show;

		gameObject.SetActive (show);
		foreach (MeshRenderer mesh in m_Stars) 
		{
			mesh.enabled = false;
		}

	}
}
