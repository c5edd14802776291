/*
 * Shows one star-rating row for the selected mission (damage, time or kills), taken either from
 * saved results or from the mission being played now. Start resets and hides it. Show checks
 * whether the row applies to the mission type, then builds its caption and fills that many stars.
 */
using UnityEngine;
using static SharedCode;

public class MenuStarRow : MonoBehaviour {
	public StatusType m_StatusType;
	public MissionMapStarRow.RowType m_RowType;
	public MeshRenderer[] m_Stars;
	public Material m_BlankStarMaterial;
	public Material m_FilledStarMaterial;
	
	/// <summary>
	/// Previous rows read saved mission stats; Current rows read the live scene info.
	/// </summary>
	public enum StatusType { Current, Previous };
	
	TextMesh m_CaptionText;
	MeshRenderer[] m_MeshRenderers;
	
	int m_StarCount = 0;
	
	// Use this for initialization
	void Awake () {
		m_CaptionText = GetComponentInChildren<TextMesh>();
		m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();
	}
	
	public void SetStarCount(int count) {
		m_StarCount = count;
		for(int i=0; i < m_Stars.Length; i++) {
			// Stars before index count get the filled material. For example, count 2 on three
			// stars gives filled, filled, blank; a count of zero or below leaves all blank.
			m_Stars[i].sharedMaterial = (i < m_StarCount ? m_FilledStarMaterial : m_BlankStarMaterial);
		}
		
	}
	
	public void Initialize() {
		string caption = string.Empty;

		switch(m_RowType) {
		case MissionMapStarRow.RowType.Health:
			caption = "DMG: ";
			break;
		case MissionMapStarRow.RowType.Time:
			caption = "TIME: ";
			break;
		case MissionMapStarRow.RowType.Kills:
			caption = "KILL%: ";
			break;
		}
		
		m_CaptionText.text = caption;
		SetStarCount(0);
	}

	public void Show() {
		// Boss battles have no kills row and sequence missions show only the damage row; rows that
		// do not apply return without being activated.
		switch( MissionSpawnManager.GetMissionType(MissionMap.mSelectedMission) ) {
		case MissionSpawnManager.MissionType.BossBattle:
			if(m_RowType == MissionMapStarRow.RowType.Kills) {
				return;
			}
			break;
		case MissionSpawnManager.MissionType.Sequence:
			if(m_RowType != MissionMapStarRow.RowType.Health) {
				return;
			}
			break;
		}
		
		gameObject.SetActive(true);
		
		string caption = string.Empty;
		int starCount = 0;
		
		switch(m_RowType) {
		case MissionMapStarRow.RowType.Health:
			caption = "DMG: ";
			break;
		case MissionMapStarRow.RowType.Time:
			caption = "TIME: ";
			break;
		case MissionMapStarRow.RowType.Kills:
			caption = "KILLS: ";
			break;
		}
		
		if(m_StatusType == StatusType.Previous) {
			SceneInfo.GetMissionStatForRowType(MissionMap.mSelectedMission,m_RowType,out caption, out starCount);
		} else {
			if(LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing) {
				switch(m_RowType) {
				case MissionMapStarRow.RowType.Health:
					// Damage is shown in health-meter blocks; for example, 320 damage at 100 per
					// block gives 3 cells. Zero or negative damage shows 0.
					caption = "DMG: " + ( LevelManager.mSceneInfo.m_MissionTotalDamage > 0 ? Mathf.RoundToInt(LevelManager.mSceneInfo.m_MissionTotalDamage / PlayerHealthMeter3D.mHealthPerBlock) : 0).ToString("n0") + " cells";
					starCount = LevelManager.mSceneInfo.GetStarCountForType(m_RowType);
					break;
				case MissionMapStarRow.RowType.Time:
					caption = "TIME: " + LevelManager.mSceneInfo.MissionTimeFormatted;
					starCount = LevelManager.mSceneInfo.GetStarCountForType(m_RowType);
					break;
				case MissionMapStarRow.RowType.Kills:
					caption = "KILLS: " + LevelManager.mSceneInfo.PartialKillPercentageValue + "%";
					// Kill stars come from the partial percentage checked against the star goals,
					// not from GetStarCountForType.
					starCount = SceneInfo.GetStarCountForTypeAndValue(m_RowType, LevelManager.mSceneInfo.GetStarGoals(m_RowType),LevelManager.mSceneInfo.PartialKillPercentageValue);
					break;
				}
			} else {
				// Outside play, a current row shows N/A with no stars.
				starCount = 0;
				
				switch(m_RowType) {
				case MissionMapStarRow.RowType.Health:
					caption = "DMG: N/A";
					break;
				case MissionMapStarRow.RowType.Time:
					caption = "TIME: N/A";
					break;
				case MissionMapStarRow.RowType.Kills:
					caption = "KILLS: N/A";
					break;
				}
			}
		}
		
		m_CaptionText.text = caption;
		SetStarCount(starCount);
			
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
	
	// Use this for initialization
	void Start () {
		Initialize();
		Hide();
	}
	
	/// <summary>
	/// Changes only renderer visibility, leaving the active state and caption as they are.
	/// </summary>
	public void Toggle(bool show) {
		for(int i=0; i < m_MeshRenderers.Length; i++) {
			m_MeshRenderers[i].enabled = show;
		}
	}
	
	void Update () {
	
	}
}
