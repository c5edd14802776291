/*
 * Drives the mission-map details panel for the selected mission. Expand and ForceOpen only act
 * while no screen fade runs; they load saved stats into the star rows, set the type icon and
 * requirement text, and type out the description, while Collapse clears the title and fades out.
 * Row text is revealed in a chain: finished title typing starts row 0, and each row's completion
 * starts the next until the kills row. Stats stay hidden for TheEnd and for Deep Space missions
 * without the add-in.
 */
using UnityEngine;
using static SharedCode;

public class MissionMapDetailsBox : MonoBehaviour {
	public static MissionMapDetailsBox mSelf;
	
	public enum BoxState { Open, Closed };
	
	public MeshRenderer m_TopBorder;
	public MeshRenderer m_BottomBorder;
	public MeshRenderer m_CenterBG;
	public MeshRenderer m_TypeIcon;
	public TypingText m_Title;
	public TextMesh m_StarRequirementText;
	public Material m_RedText;
	/// <summary>
	/// Indexed by MissionType value.
	/// </summary>
	public Material[] m_TypeMaterials;
	
	/// <summary>
	/// Indexed by RowType, so it needs at least RowType.Length entries in Health, Time, Kills
	/// order.
	/// </summary>
	public MissionMapStarRow[] m_StarRows;
	
	public float m_AnimateSpeed = 0.5f;
	
	Transform m_TopTransform;
	Transform m_BottomTransform;
	Transform m_CenterTransform;
	
	Bounds m_TopBounds;
	
	Vector3 m_BottomCollapsedPosition;
	Vector3 m_BottomExpandedPosition;
	
	Vector3 m_BottomTagetPosition;
	
	BoxState m_BoxState = BoxState.Closed;
	
	float m_StarReqTextInitialX;
	
	MeshFadeRecursive m_MeshFadeRecursive;
	
	void Awake() {
		mSelf = this;
		
		m_TopBounds = m_TopBorder.bounds;
		m_TopTransform = m_TopBorder.transform;
		m_BottomTransform = m_BottomBorder.transform;
		m_CenterTransform = m_CenterBG.transform;
		
		m_BottomExpandedPosition = m_BottomTransform.position;
		m_BottomCollapsedPosition = m_BottomExpandedPosition;
		// The collapsed bottom sits one top-border height below the top border's position; for
		// example, a top at y 5 with height 0.4 gives 4.6.
		m_BottomCollapsedPosition.y = m_TopBorder.transform.position.y - m_TopBorder.bounds.size.y;
		
		m_Title.OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(m_Title_OnTypingComplete);
		
		m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
		
		m_StarReqTextInitialX = m_StarRequirementText.transform.localPosition.x;
		
	}
	
	void m_Title_OnTypingComplete (TypingText sender) {
		// The reveal chain starts only when stats are shown and the mission is unlocked.
		if(!AreStatsHidden && !MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].Locked) {
			m_StarRows[0].ApplyText();
		}
	}
	
	public void Initialize() {
		for(int i=0; i < m_StarRows.Length; i++) {
			// Each row is wired to the shared completion handler and reset to empty text and zero
			// stars before the box is forced closed.
			m_StarRows[i].OnRowComplete += new MissionMapStarRow.OnRowComplete_EventHandler(MissionMapDetailsBox_OnRowComplete);
			m_StarRows[i].Initialize();
		}

		Collapse(true);
	}

	void MissionMapDetailsBox_OnRowComplete (MissionMapStarRow sender) {
		// Finds the sender's index: Health and Time pass on to the next row, and Kills ends the
		// chain.
		for(int i=0; i < (int)MissionMapStarRow.RowType.Length; i++) {
			if(sender.Equals(m_StarRows[i])) {
				switch((MissionMapStarRow.RowType)i) {
				case MissionMapStarRow.RowType.Health:
					m_StarRows[i+1].ApplyText();
					break;
				case MissionMapStarRow.RowType.Time:
					m_StarRows[i+1].ApplyText();
					break;
				case MissionMapStarRow.RowType.Kills:
					break;
				}
				break;
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		Collapse(true);
	}
	
	public void Collapse() {
		Collapse(false);
	}
	
	public void Collapse(bool force) {
		m_Title.SetText(string.Empty);
		
		// The title is cleared on every call, but fading and hiding the stars only happen when
		// forced or when the box is open.
		if(force || !(m_BoxState == BoxState.Closed)) {

			m_BoxState = BoxState.Closed;
		
			m_MeshFadeRecursive.StartFadeOut(2f);

			ToggleStars(false);
		}
	}
	
	public void ToggleStars(bool show) {
		MissionSpawnManager.MissionType missionType = MissionSpawnManager.GetMissionType(MissionMap.mSelectedMission);
		for(int i=0; i < (int)MissionMapStarRow.RowType.Length; i++) {
			m_StarRows[i].Toggle(show);
		}
	}
	
	public void SetTypeMaterial() {
		m_TypeIcon.sharedMaterial = m_TypeMaterials[(int)MissionSpawnManager.GetMissionType(MissionMap.mSelectedMission)];
		Vector3 tempPos = m_StarRequirementText.transform.localPosition;

		{
			MissionMap.MissionGroup group = MissionMap.GetGroupForMission(MissionMap.mSelectedMission);
			switch(group) {
			case MissionMap.MissionGroup.BaseMissions:
				tempPos.x = m_StarReqTextInitialX;
				break;
			case MissionMap.MissionGroup.DeepSpace:
				tempPos.x = m_StarReqTextInitialX;
				// Deep Space without the add-in shows a purchase prompt centred at x 0 and returns
				// before the lock check; EndGame always shows its prompt and returns. Other groups
				// restore the saved x.
				if(AddIns.GetPurchasedAddins(AddInsWindow.AddInType.mission_pack_1) != 1) {
					m_StarRequirementText.GetComponent<MeshRenderer>().enabled = true;
					m_StarRequirementText.text = "Purchase \"Deep Space\"\nAdd-In to Unlock";
					tempPos.x = 0f;
					m_StarRequirementText.transform.localPosition = tempPos;
					return;
				}
				break;
			case MissionMap.MissionGroup.EndGame:
				m_StarRequirementText.GetComponent<MeshRenderer>().enabled = true;
				m_StarRequirementText.text = "Complete the Journey";
				tempPos.x = 0f;
				m_StarRequirementText.transform.localPosition = tempPos;
				return;
			}
		}


		m_StarRequirementText.transform.localPosition = tempPos;

		// Locked missions show the star requirement in red and hide the stars; for unlocked ones
		// the text is hidden.
		if(MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].Locked) {
			m_StarRequirementText.GetComponent<MeshRenderer>().enabled = true;
			m_StarRequirementText.GetComponent<MeshRenderer>().sharedMaterial = m_RedText;
			m_StarRequirementText.text = MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].StarsRequired + " Stars to Unlock";
			ToggleStars(false);
		} else {
			m_StarRequirementText.GetComponent<MeshRenderer>().enabled = false;
		}

	}
	
	public void Expand() {
		if(ScreenFade.mSelf.CurrentState == ScreenFade.FadeState.None) {
			SetDetails(false);
		}
	}
	
	public void ForceOpen() {
		if(ScreenFade.mSelf.CurrentState == ScreenFade.FadeState.None) {
			SetDetails(true);
		}
	}

	/// <summary>
	/// True for TheEnd and for Deep Space missions when the add-in is not purchased.
	/// </summary>
	bool AreStatsHidden {
		get {
			bool autoHide = MissionMap.mSelectedMission == MissionMap.Missions.TheEnd;

			if(!autoHide) {
				if(MissionMap.GetGroupForMission(MissionMap.mSelectedMission) == MissionMap.MissionGroup.DeepSpace && AddIns.GetPurchasedAddins(AddInsWindow.AddInType.mission_pack_1) != 1) {
					autoHide = true;
				}
			}

			return autoHide;
		}
	}
	
	/// <summary>
	/// The non-forced path reopens only when the box is closed or shows another mission's
	/// description, then fades in over one second. When stats are hidden, the type icon is disabled
	/// and no row reveal starts.
	/// </summary>
	void SetDetails(bool forceOpen) {
		if(!AreStatsHidden) {
			if(forceOpen) {
				SetTypeMaterial();
				m_TypeIcon.enabled = true;

				LoadMissionStats();
				
				m_BoxState = BoxState.Open;
				m_Title.SetText(MissionMap.GetDescriptionForMission(MissionMap.mSelectedMission),true);
				m_MeshFadeRecursive.SetAlpha(1);

				// A forced open starts the row reveal here, because the title's typing-complete
				// handler may not start it.
				if(!MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].Locked) {
					m_StarRows[0].ApplyText();
				}
			} else {
				if(m_BoxState != BoxState.Open || m_Title.m_Text !=  MissionMap.GetDescriptionForMission(MissionMap.mSelectedMission)) {
					SetTypeMaterial();
					m_TypeIcon.enabled = true;

					LoadMissionStats();
				
					m_BoxState = BoxState.Open;
					m_Title.SetText(MissionMap.GetDescriptionForMission(MissionMap.mSelectedMission));
						
					m_MeshFadeRecursive.StartFadeIn(1f);
				}
			}
		} else if(forceOpen) {
			LoadMissionStats();
			SetTypeMaterial();
			m_TypeIcon.enabled = false;
			m_BoxState = BoxState.Open;
			m_Title.SetText(MissionMap.GetDescriptionForMission(MissionMap.mSelectedMission),true);
			m_MeshFadeRecursive.SetAlpha(1);
		} else {
			if(m_BoxState != BoxState.Open || m_Title.m_Text !=  MissionMap.GetDescriptionForMission(MissionMap.mSelectedMission)) {
				LoadMissionStats();
				SetTypeMaterial();
				m_TypeIcon.enabled = false;
				m_BoxState = BoxState.Open;
				m_Title.SetText(MissionMap.GetDescriptionForMission(MissionMap.mSelectedMission));
				
				m_MeshFadeRecursive.StartFadeIn(1f);
			}
		}
	}
	
	/// <summary>
	/// Each row receives its saved text and star count; the text appears only later, when ApplyText
	/// types it out.
	/// </summary>
	public void LoadMissionStats() {
		int rowCount = 0;
		int rowStarValueTotal = 0;
		
		MissionSpawnManager.MissionType missionType = MissionSpawnManager.GetMissionType(MissionMap.mSelectedMission);
		switch(missionType) {
		case MissionSpawnManager.MissionType.HenchmenBattle:
			rowCount = 9;
			break;
		case MissionSpawnManager.MissionType.BossBattle:
			rowCount = 6;
			break;
		case MissionSpawnManager.MissionType.Sequence:
			rowCount = 3;
			break;
		}
		
		
		for(int i=0; i < (int)MissionMapStarRow.RowType.Length; i++) {

			string text;
			int starValue;
			
			SceneInfo.GetMissionStatForRowType(MissionMap.mSelectedMission, (MissionMapStarRow.RowType)i, out text, out starValue);
			
			m_StarRows[i].SetText(text);
			m_StarRows[i].SetStarCount(starValue);
			
			
			rowStarValueTotal += starValue;
		}
		
		// Stars stay hidden after loading and come back per row as its typing completes.
		ToggleStars(false);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
