/*
 * Shows the end-of-mission results screen as a chain of animated stat rows. Show clears the rows,
 * hides captions and buttons, and starts a mesh fade-in. When the fade-in completes,
 * SetRowCaptions loads each row's values from the saved mission data, shows the rows that fit the
 * mission type and runs row 0. Each finished row starts the next, up to a limit set by the mission
 * type. After the last row, the saving message and the replay and next-mission buttons appear.
 */
using UnityEngine;

public class MissionSummary : MonoBehaviour
{
	public static MissionSummary mSelf;

	MeshFadeRecursive m_MeshFadeRecursive;
	public MeshRenderer m_MeshRendererBG;
	public MissionSummaryStatRow[] m_MissionSummaryStatRows;
	public Clickable3DObject m_ReplayMission;
	public Clickable3DObject m_NextMission;
	MissionSpawnManager.MissionType m_MissionType;


	// Use this for initialization
	void Awake()
	{
		mSelf = this;
		m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
		m_MeshFadeRecursive.OnFadeComplete += new MeshFadeRecursive.OnFadeComplete_EventHandler(m_MeshFadeRecursive_OnFadeComplete);

		m_ReplayMission.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ReplayMission_OnMouseUp);
		m_NextMission.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_NextMission_OnMouseUp);

		// Read once in Awake; row visibility and row chaining both use this cached type.
		m_MissionType = MissionSpawnManager.GetMissionType (MissionMap.mSelectedMission);

		// m_MissionSummaryStatRows needs at least RowType.Length entries, one per row type.
		for (int i = 0; i < (int)MissionMapStarRow.RowType.Length; i++) 
		{
			 m_MissionSummaryStatRows[i].OnRowComplete += new MissionSummaryStatRow.OnRowComplete_EventHandler(MissionSummary_OnRowComplete);
		}
	}

	void m_MeshFadeRecursive_OnFadeComplete (MeshFadeRecursive.FadeState fadeState)
	{
		switch (fadeState) {
		case MeshFadeRecursive.FadeState.FadeIn:
			SetRowCaptions();
			break;
		case MeshFadeRecursive.FadeState.FadeOut:
			break;
		}
	}
	void MissionSummary_OnRowComplete (MissionSummaryStatRow sender)
	{
		// The last row index to run: 2 for HenchmenBattle (three rows), 1 for BossBattle, 0 for
		// Sequence. Any other type keeps 0 and ends after the first row.
		int maxRowIndex = 0;
		switch (m_MissionType) 
		{
		case MissionSpawnManager.MissionType.HenchmenBattle:
			maxRowIndex = 2;
			break;
		case MissionSpawnManager.MissionType.BossBattle:
			maxRowIndex = 1;
			break;
		case MissionSpawnManager.MissionType.Sequence:
			maxRowIndex = 0;
			break;
		default:
			break;
		}

		// Indexing by the sender's m_RowType assumes row i has row type i. Example, BossBattle:
		// row 0 finishes, 0 < 1, so row 1 runs; row 1 finishes, 1 < 1 fails, so the buttons
		// appear.
		if ((int)sender.m_RowType < maxRowIndex)
			m_MissionSummaryStatRows [(int)sender.m_RowType + 1].RunRow ();
		else {
			SavingMessage.mSelf.Show(true);
			ToggleButtons(true);
		}
	}

	void m_NextMission_OnMouseUp (object sender, int fingerID)
	{
		MissionMap.mMissionCompletedLastGame = true;
		// Passing true marks the mission as completed when leaving.
		LevelManager.ExitMission (true);
	}

	void m_ReplayMission_OnMouseUp (object sender, int fingerID)
	{
		// Replay skips the game-ending step used by MissionMenu and only fades before restarting
		// after the shared delay.
		ScreenFade.mSelf.StartFadeOut (string.Empty, 0.4f, 2);
		Invoke ("RestartLevel", MissionMenu.mCheckpointLoadDelay);
	}

	void RestartLevel()
	{
		LevelManager.mSelf.ReStartLevel ();
		ScreenFade.mSelf.StartFadeIn (0.35F);
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	void SetRowCaptions()
	{
		// The mission node is fetched once and passed to every row lookup.
		System.Xml.XmlNode node = SharedCode.PlayerInfo.GetMissionNode();
		for (int i = 0; i < (int)MissionMapStarRow.RowType.Length; i++) 
		{
			string value = string.Empty;
			string[] goals = null;
			int stars = 0, existingStars = 0;

			LevelManager.mSceneInfo.GetMissionStatValuesForRowType (MissionMap.mSelectedMission, (MissionMapStarRow.RowType)i, out value, out goals, out stars, out existingStars, node);
			m_MissionSummaryStatRows [i].SetValues (value, goals, stars, existingStars);
		}

		// Rows are made visible before row 0 runs; a row hidden by ToggleStatRows skips its
		// caption and value when it runs.
		ToggleStatRows (true);
		m_MissionSummaryStatRows [0].RunRow ();

	}
	public void ToggleStatRows(bool show)
	{
		// Hiding covers every row. Showing depends on mission type: HenchmenBattle shows all rows,
		// BossBattle all but index 2, Sequence only index 0, and any other type leaves the rows
		// unchanged. This matches the maxRowIndex limits used for chaining.
		if (!show) {
			for (int i = 0; i < (int)MissionMapStarRow.RowType.Length; i++) {
				m_MissionSummaryStatRows [i].Toggle (show);
			}
		} else {
			for (int i = 0; i < (int)MissionMapStarRow.RowType.Length; i++) {
				switch (m_MissionType) 
				{
				case MissionSpawnManager.MissionType.HenchmenBattle:
					m_MissionSummaryStatRows [i].Toggle (true);
					break;
				case MissionSpawnManager.MissionType.BossBattle:
					m_MissionSummaryStatRows [i].Toggle (i != 2);
					break;
				case MissionSpawnManager.MissionType.Sequence:
					m_MissionSummaryStatRows [i].Toggle (i == 0);
					break;
				default:
					break;
				}
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void ResetInfo()
	{
		for (int i = 0; i < (int)MissionMapStarRow.RowType.Length; i++) {
			m_MissionSummaryStatRows[i].ClearRow();
		}
	}
	public void Show()
	{
		gameObject.SetActive (true);
		// Clears texts and sets each row's stars to zero before the fade-in starts.
		ResetInfo ();

		ToggleCaptions (false);
		ToggleButtons (false);

		m_MeshFadeRecursive.StartFadeIn (0.5F);
	}
	public void ToggleCaptions(bool show)
	{
		ToggleStatRows (show);
	}
	public void ToggleButtons(bool show)
	{
		m_ReplayMission.gameObject.SetActive (show);
		m_NextMission.gameObject.SetActive (show);

	}

}
