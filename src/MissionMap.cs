using UnityEngine;
using static SharedCode;

/// <summary>
/// Mission map screen. The anchors hang under m_MapRoot; the map is auto-centred so that the
/// chosen anchor sits at the world origin, which selects it (see MissionAnchor.Update). The start
/// button loads the selected mission's scene, named after its Missions value.
/// </summary>
public class MissionMap : MonoBehaviour
{
	/// <summary>
	/// Mission1 to Mission30 are the base game, Mission31 to Mission48 the "Deep Space" add-in,
	/// TheEnd the journey's end.
	/// </summary>
	public enum Missions
	{
		Mission1, Mission2, Mission3, Mission4, Mission5, Mission6, Mission7, Mission8,
		Mission9, Mission10, Mission11, Mission12, Mission13, Mission14, Mission15, Mission16,
		Mission17, Mission18, Mission19, Mission20, Mission21, Mission22, Mission23, Mission24,
		Mission25, Mission26, Mission27, Mission28, Mission29, Mission30, Mission31, Mission32,
		Mission33, Mission34, Mission35, Mission36, Mission37, Mission38, Mission39, Mission40,
		Mission41, Mission42, Mission43, Mission44, Mission45, Mission46, Mission47, Mission48,
		TheEnd
	}

	public enum MissionGroup { BaseMissions, DeepSpace, EndGame }

	public static MissionMap mSelf;

	public static Missions mSelectedMission;

	/// <summary>
	/// Unlocks every mission; never on outside the editor.
	/// </summary>
	public static bool mDebugMode;

	/// <summary>
	/// Set when the player leaves a won mission for the next one; the map then selects the next
	/// mission.
	/// </summary>
	public static bool mMissionCompletedLastGame;

	public Transform m_MapRoot;
	public Clickable3DObject m_ButtonStart;
	public Clickable3DObject m_ButtonShipConfig;
	public Clickable3DObject m_ButtonBack;
	public TextMesh m_GoldCaption;
	public TextMesh m_AttributePointsCaption;

	// how fast the map eases to a centred anchor
	public float m_AutoCenterSpeed = 5f;

	[HideInInspector]
	public int m_CurrentStarCount;

	// set by the inventory as it closes over the map
	[HideInInspector]
	public float m_IgnoreInputUntil;

	bool m_Initialized;
	bool m_AutoCentering;
	Vector3 m_AutoCenterTarget;

	/// <summary>
	/// True until m_IgnoreInputUntil: the map's buttons and anchors take no press.
	/// </summary>
	public bool IgnoringInput
	{
		get { return Time.time < m_IgnoreInputUntil; }
	}

	public bool AutoCentering
	{
		get { return m_AutoCentering; }
	}

	/// <summary>
	/// True once the stars are counted and the map placed; anchors select themselves from then on.
	/// </summary>
	public bool Initialized
	{
		get { return m_Initialized; }
	}

	void Awake()
	{
		mSelf = this;

		LevelManager.LoadPlayerInfo();

		m_ButtonStart.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonStart_OnMouseUp);
		m_ButtonShipConfig.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonShipConfig_OnMouseUp);
		m_ButtonBack.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonBack_OnMouseUp);
	}

	void OnDestroy()
	{
		mSelf = null;
	}

	void Start()
	{
		// Every anchor has woken and registered itself by now.
		m_CurrentStarCount = 0;
		for (int i = 0; i < (int)Missions.TheEnd; i++)
		{
			MissionAnchor anchor = MissionAnchor.mMissionAnchors[i];
			anchor.m_StarsUnlockedThisMission = 0;
			for (int row = 0; row < (int)MissionMapStarRow.RowType.Length; row++)
			{
				string text;
				int stars;
				SceneInfo.GetMissionStatForRowType(anchor.m_Mission, (MissionMapStarRow.RowType)row, out text, out stars);
				anchor.m_StarsUnlockedThisMission += stars;
			}
			m_CurrentStarCount += anchor.m_StarsUnlockedThisMission;
		}

		for (int i = 0; i < MissionAnchor.mMissionAnchors.Length; i++)
		{
			MissionAnchor.mMissionAnchors[i].InitCaptions();
			MissionAnchor.mMissionAnchors[i].CreateLinePoints();
		}

		// The map opens on the last mission played, or after a won mission on the next one.
		mSelectedMission = (Missions)LevelManager.mPlayerInfo.m_LastMissionPlayed;
		if (mMissionCompletedLastGame && mSelectedMission < Missions.Mission48)
			mSelectedMission++;

		if (mMissionCompletedLastGame)
			Invoke("ShowPrompts", 2f);
		mMissionCompletedLastGame = false;

		MissionMapDetailsBox.mSelf.Initialize();
		UpdateGoldCaption();
		UpdateAttributePointsCaption();

		// The map starts centred on the selected mission.
		StartAutoCenterForMission(mSelectedMission);
		m_MapRoot.position = m_AutoCenterTarget;
		m_AutoCentering = false;

		m_Initialized = true;
	}

	/// <summary>
	/// After a won mission the player is asked once for a rating, or else, while not signed in,
	/// offered the leaderboard.
	/// </summary>
	void ShowPrompts()
	{
		if (RatingPrompt.mSelf != null && Profiles.GetRootAttribute("ratingPromptShown", "0") == "0")
		{
			Profiles.SetRootAttribute("ratingPromptShown", "1");
			RatingPrompt.mSelf.ShowPrompt();
		}
		else if (LeaderboardSignInPrompt.mSelf != null && Profiles.GetRootAttribute("UserID", "0") == "0")
		{
			LeaderboardSignInPrompt.mSelf.ShowPrompt();
		}
	}

	/// <summary>
	/// Selects the mission and eases the map until its anchor sits at the origin.
	/// </summary>
	public void StartAutoCenterForMission(Missions mission)
	{
		mSelectedMission = mission;

		Vector3 offset = MissionAnchor.mMissionAnchors[(int)mission].transform.position;
		offset.z = 0;
		m_AutoCenterTarget = m_MapRoot.position - offset;
		m_AutoCentering = true;
	}

	void Update()
	{
		if (!m_Initialized)
			return;

		if (m_AutoCentering)
		{
			m_MapRoot.position = Vector3.Lerp(m_MapRoot.position, m_AutoCenterTarget, Mathf.Clamp01(m_AutoCenterSpeed * Time.deltaTime));
			if ((m_MapRoot.position - m_AutoCenterTarget).magnitude < 0.001f)
			{
				m_MapRoot.position = m_AutoCenterTarget;
				m_AutoCentering = false;
			}
		}
	}

	/// <summary>
	/// Starts the selected mission, unless it still needs stars or the add-in it belongs to.
	/// </summary>
	void m_ButtonStart_OnMouseUp(object sender, int fingerID)
	{
		if (IgnoringInput)
			return;

		MissionAnchor anchor = MissionAnchor.mMissionAnchors[(int)mSelectedMission];
		if (anchor.Locked)
		{
			MissionMapMessage.mSelf.Show("Earn " + anchor.StarsRequired + " stars to unlock this mission.");
			return;
		}

		if (GetGroupForMission(mSelectedMission) == MissionGroup.DeepSpace && AddIns.GetPurchasedAddins(AddInsWindow.AddInType.mission_pack_1) != 1)
		{
			MissionMapMessage.mSelf.Show("Purchase the \"Deep Space\" Add-In to unlock this mission.");
			return;
		}

		if (mSelectedMission == Missions.TheEnd)
		{
			ScreenFade.mSelf.StartFadeOut("Credits", 1f);
			return;
		}

		MissionSpawnManager.mCurrentMission = mSelectedMission;
		ScreenFade.mSelf.StartFadeOut(mSelectedMission.ToString(), 1f, ScreenFade.mMinAdDelay_MissionLoad);
	}

	void m_ButtonShipConfig_OnMouseUp(object sender, int fingerID)
	{
		if (IgnoringInput)
			return;

		// The shop hides the map and shows it again when closed.
		InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.MissionMap);
		gameObject.SetActive(false);
	}

	void m_ButtonBack_OnMouseUp(object sender, int fingerID)
	{
		if (IgnoringInput)
			return;

		ScreenFade.mSelf.StartFadeOut("Splash", 1f);
	}

	public static string GetDescriptionForMission(Missions mission)
	{
		if (mission == Missions.TheEnd)
			return "The End";

		return "Mission " + ((int)mission + 1);
	}

	public static MissionGroup GetGroupForMission(Missions mission)
	{
		if (mission == Missions.TheEnd)
			return MissionGroup.EndGame;

		return mission <= Missions.Mission30 ? MissionGroup.BaseMissions : MissionGroup.DeepSpace;
	}

	public static void UpdateGoldCaption()
	{
		mSelf.m_GoldCaption.text = LevelManager.mPlayerInfo.m_Gold.ToString("C0");
	}

	public static void UpdateAttributePointsCaption()
	{
		mSelf.m_AttributePointsCaption.text = "x " + LevelManager.mPlayerInfo.m_AttributePoints.ToString("N0");
	}
}
