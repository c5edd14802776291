using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The "MissionMap" scene (the map with its 49 anchors, details box and message, and the
/// inventory it opens) over a save slot whose missions were played and saved as the mission
/// summary saves them.
/// </summary>
public class MissionMapTests : IDisposable
{
	readonly string m_Dir;
	string m_LoadedScene;

	/// <summary>
	/// mMissionCompletedLastGame is static and changes which mission the map selects and whether it
	/// asks for a rating, so every test starts it false.
	/// </summary>
	public MissionMapTests()
	{
		m_Dir = TestScene.Open();
		Engine.OnLoadLevel = name => m_LoadedScene = name;
		Profiles.mCurrentProfile = "Ann";
		SaveSlots.mCurrentSaveSlotID = "1";
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Easy;
		MissionMap.mMissionCompletedLastGame = false;
		LevelManager.mPlayerInfo = new SharedCode.PlayerInfo();
	}

	public void Dispose()
	{
		Engine.OnLoadLevel = null;
		TestScene.Close(m_Dir);
	}

	/// <summary>
	/// A flawless run of the mission, saved as the mission summary saves it.
	/// </summary>
	static void Played(MissionMap.Missions mission)
	{
		MissionMap.mSelectedMission = mission;
		LevelManager.mPlayerInfo.m_LastMissionPlayed = (int)mission;
		// A fresh SceneInfo per run. With play time 60 and 10 of 10 enemies killed, each run is
		// worth nine stars, so two runs give the 18 checked later.
		LevelManager.mSceneInfo = new SceneInfo();
		LevelManager.mSceneInfo.SetRequirements(60f, 1, 100);
		LevelManager.mSceneInfo.m_MissionPlayTime_InSeconds = 60f;
		LevelManager.mSceneInfo.m_EnemiesSpawned = 10;
		LevelManager.mSceneInfo.m_EnemiesKilled = 10;
		// Max keeps the highest mission from going back when missions are played out of order.
		LevelManager.mPlayerInfo.m_HighestMissionCompleted = Mathf.Max(LevelManager.mPlayerInfo.m_HighestMissionCompleted, (int)mission);
		LevelManager.mPlayerInfo.Save(true);
	}

	static void Anchor(Transform map, MissionMap.Missions mission)
	{
		// Anchors sit 2 units apart in enum order, so each has its own spot to click.
		float x = 2f * (int)mission;
		TestScene.Build<MissionAnchor>(mission.ToString(), map, (a, t) =>
		{
			t.position = new Vector3(x, 0f, 0f);
			// The collider and Clickable3DObject are what let a click reach the anchor.
			t.gameObject.AddComponent<BoxCollider>();
			t.gameObject.AddComponent<Clickable3DObject>();
			a.m_Mission = mission;
			a.m_Title = TestScene.Text(t);
			a.m_EndPoint = TestScene.Quad(t, x, 0f, 0.1f, 0.1f).transform;
			a.m_Foreground = TestScene.Quad(t, x, 0f, 1f, 1f).transform;
			a.m_ForegroundOverlay = TestScene.Quad(t, x, 0f, 1f, 1f);
			a.m_IncompleteIcon = TestScene.Quad(t, x, 0.5f, 0.2f, 0.2f);
			a.m_LockedIcon = TestScene.Quad(t, x, 0.5f, 0.2f, 0.2f);
			a.m_CompletedIcon = TestScene.Quad(t, x, 0.5f, 0.2f, 0.2f);
			a.m_RedText = new Material((Shader)null);
		});
	}

	static void BuildMap()
	{
		// BuildMap can run twice in one test; this keeps a single main camera.
		if (Camera.main == null)
			TestScene.MainCamera();
		InventoryScene.BuildScene();
		TestScene.Build<MissionMapMessage>("MissionMapMessage", null, (m, t) =>
		{
			TestScene.Fading(t.gameObject);
			TestScene.Text(t);
		});
		TestScene.Build<SavingMessage>("SavingMessage", null, (m, t) =>
		{
			TestScene.Fading(t.gameObject);
			m.m_Caption = TestScene.Text(t);
		});
		TestScene.Build<RatingPrompt>("RatingPrompt", null, (r, t) =>
		{
			TestScene.Fading(t.gameObject);
			r.m_Title = TestScene.Text(t);
			r.m_MessageText = TestScene.Text(t).gameObject.AddComponent<TypingText>();
			r.m_Button_RateGame = TestScene.Button(t, -1f, 3f, "Rate It");
			r.m_Button_NoThanks = TestScene.Button(t, 1f, 3f, "No Thanks");
		});
		TestScene.Build<MissionMapDetailsBox>("MissionMapDetailsBox", null, (d, t) =>
		{
			d.m_TopBorder = TestScene.Quad(t, 0f, -3f, 6f, 0.2f);
			d.m_CenterBG = TestScene.Quad(t, 0f, -3.7f, 6f, 1.2f);
			d.m_BottomBorder = TestScene.Quad(t, 0f, -4.4f, 6f, 0.2f);
			d.m_TypeIcon = TestScene.Quad(t, -2.5f, -3.7f, 0.5f, 0.5f);
			d.m_Title = TestScene.Text(t).gameObject.AddComponent<TypingText>();
			d.m_StarRequirementText = TestScene.Text(t);
			d.m_RedText = new Material((Shader)null);
			d.m_TypeMaterials = new Material[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) };
			d.m_StarRows = new MissionMapStarRow[3];
			for (int i = 0; i < 3; i++)
			{
				MissionMapStarRow.RowType type = (MissionMapStarRow.RowType)i;
				d.m_StarRows[i] = TestScene.Build<MissionMapStarRow>("StarRow", t, (r, rt) =>
				{
					r.m_RowType = type;
					TestScene.Text(rt).gameObject.AddComponent<TypingText>();
					r.m_Stars = new MeshRenderer[] { TestScene.Quad(rt, 1f, 0f, 0.2f, 0.2f), TestScene.Quad(rt, 1.3f, 0f, 0.2f, 0.2f), TestScene.Quad(rt, 1.6f, 0f, 0.2f, 0.2f) };
					r.m_BlankStarMaterial = new Material((Shader)null);
					r.m_FilledStarMaterial = new Material((Shader)null);
				});
			}
			t.gameObject.AddComponent<MeshFadeRecursive>();
		});
		TestScene.Build<MissionMap>("MissionMap", null, (m, t) =>
		{
			m.m_MapRoot = TestScene.Child(t, "Map", 0f, 0f).transform;
			// Inclusive of TheEnd, so every mission has an anchor and mMissionAnchors can be
			// indexed by any mission value.
			for (int i = 0; i <= (int)MissionMap.Missions.TheEnd; i++)
				Anchor(m.m_MapRoot, (MissionMap.Missions)i);
			m.m_ButtonStart = TestScene.Button(t, 0f, -2.5f, "Start");
			m.m_ButtonShipConfig = TestScene.Button(t, -2f, -2.5f, "Ship Configuration");
			m.m_ButtonBack = TestScene.Button(t, -4f, -2.5f, "Back");
			m.m_GoldCaption = TestScene.Text(t);
			m.m_AttributePointsCaption = TestScene.Text(t);
		});
		// One frame so the built screens start before a test looks at them.
		TestScene.Step();
	}

	static MissionAnchor AnchorOf(MissionMap.Missions mission)
	{
		return MissionAnchor.mMissionAnchors[(int)mission];
	}

	static void Choose(MissionMap.Missions mission)
	{
		TestScene.Click(AnchorOf(mission).GetComponent<Clickable3DObject>());
		// Two seconds covers the map's move to centre the tapped anchor.
		TestScene.Run(2f);
	}

	void StartIsRefused()
	{
		TestScene.Click(TestScene.Find("Start Mission"));
		TestScene.Run(1.5f);
		Assert.True(MissionMapMessage.mSelf.gameObject.activeSelf);
		// Null only because nothing earlier in the test has loaded a scene.
		Assert.Null(m_LoadedScene);
	}

	[Fact]
	public void MissionIsChosenWithItsStarsAndStarted()
	{
		Played(MissionMap.Missions.Mission1);
		Played(MissionMap.Missions.Mission2);
		BuildMap();

		// two henchmen battles with all nine stars each; the sequence after them is open
		Assert.Equal(18, MissionMap.mSelf.m_CurrentStarCount);
		Assert.True(AnchorOf(MissionMap.Missions.Mission1).Completed);
		Assert.Equal("0 / 3", AnchorOf(MissionMap.Missions.Mission3).m_Title.text);
		Assert.False(AnchorOf(MissionMap.Missions.Mission3).Locked);
		Assert.False(AnchorOf(MissionMap.Missions.Mission4).gameObject.activeSelf);

		// once the screen has faded in, the details show the last mission played with its stars
		TestScene.Run(2.5f);
		Assert.Equal("Mission 2", MissionMapDetailsBox.mSelf.m_Title.m_Text);
		Assert.Equal(3, MissionMapDetailsBox.mSelf.m_StarRows[2].StarCount);

		// tapped, the map centres on the anchor
		Choose(MissionMap.Missions.Mission3);
		// After the move the anchor sits at the world origin, the map's centre.
		Assert.Equal(Vector3.zero, AnchorOf(MissionMap.Missions.Mission3).transform.position);
		Assert.Equal("Mission 3", MissionMapDetailsBox.mSelf.m_Title.m_Text);

		TestScene.Click(TestScene.Find("Start Mission"));
		TestScene.Run(1.5f);
		Assert.Equal("Mission3", m_LoadedScene);
		Assert.Equal(MissionMap.Missions.Mission3, MissionSpawnManager.mCurrentMission);
	}

	[Fact]
	public void MissionWithoutEnoughStarsIsNotStarted()
	{
		// Set before Played so the runs are saved under Normal.
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Normal;
		Played(MissionMap.Missions.Mission1);
		// Raised and saved again without a run of its own, so the stars stay at Mission1's nine.
		LevelManager.mPlayerInfo.m_HighestMissionCompleted = 1;
		LevelManager.mPlayerInfo.Save(false);
		BuildMap();
		TestScene.Run(2.5f);
		Choose(MissionMap.Missions.Mission3);

		// Normal asks six stars of each henchmen battle before it: 12, and the slot has 9
		Assert.True(AnchorOf(MissionMap.Missions.Mission3).Locked);
		Assert.Equal("12", AnchorOf(MissionMap.Missions.Mission3).m_Title.text);
		Assert.Equal("12 Stars to Unlock", MissionMapDetailsBox.mSelf.m_StarRequirementText.text);

		StartIsRefused();
	}

	[Fact]
	public void DeepSpaceMissionNeedsItsAddIn()
	{
		for (MissionMap.Missions mission = MissionMap.Missions.Mission1; mission <= MissionMap.Missions.Mission30; mission++)
			Played(mission);
		// After a win the map moves on, here from Mission30 to Mission31.
		MissionMap.mMissionCompletedLastGame = true;
		BuildMap();
		TestScene.Run(3f);

		// after the last base mission, enough stars, but the "Deep Space" add-in was never bought
		Assert.Equal(MissionMap.Missions.Mission31, MissionMap.mSelectedMission);
		Assert.False(AnchorOf(MissionMap.Missions.Mission31).Locked);
		Assert.True(AnchorOf(MissionMap.Missions.TheEnd).gameObject.activeSelf);
		Assert.StartsWith("Purchase \"Deep Space\"", MissionMapDetailsBox.mSelf.m_StarRequirementText.text);

		StartIsRefused();
	}

	[Fact]
	public void WonMissionLeadsToTheNextAndAsksOnceForARating()
	{
		Played(MissionMap.Missions.Mission1);
		MissionMap.mMissionCompletedLastGame = true;
		BuildMap();
		// Checked straight after BuildMap: the move to the next mission needs no frames.
		Assert.Equal(MissionMap.Missions.Mission2, MissionMap.mSelectedMission);

		TestScene.Run(3f);
		Assert.True(RatingPrompt.mSelf.gameObject.activeSelf);
		TestScene.Click(TestScene.Find("Rate It"));
		Assert.StartsWith("https://market.android.com/", Application.lastOpenedURL);
		Assert.False(RatingPrompt.mSelf.gameObject.activeSelf);

		TestScene.Click(TestScene.Find("Start Mission"));
		TestScene.Run(1.5f);
		Assert.Equal("Mission2", m_LoadedScene);

		// the next win does not ask again
		MissionMap.mMissionCompletedLastGame = true;
		BuildMap();
		TestScene.Run(3f);
		Assert.False(RatingPrompt.mSelf.gameObject.activeSelf);
	}

	[Fact]
	public void ShipConfigurationOpensFromTheMapWithHelpAndWeaponSets()
	{
		Played(MissionMap.Missions.Mission1);
		// The inventory opens on the STATS tab, which is why the help is the stats help.
		InventoryHUD_BG.mLastSelectedScreen = "STATS";
		BuildMap();
		TestScene.Run(2.5f);

		TestScene.Click(TestScene.Find("Ship Configuration"));
		Assert.False(MissionMap.mSelf.gameObject.activeSelf);
		Assert.True(InventoryHUD_BG.mSelf.gameObject.activeSelf);

		TestScene.Click(InventoryHUD_BG.mSelf.m_Help);
		Assert.True(HelpDialog.mSelf.gameObject.activeSelf);
		Assert.Equal("STATS HELP", HelpDialog.mSelf.m_Title.text);
		Assert.Equal("1 / 6", HelpDialog.mSelf.m_PageText.text);
		// Each Ok turns a page: two from 1 / 6 reach 3 / 6, and Prev goes back to 2 / 6.
		TestScene.Click(HelpDialog.mSelf.m_OkButton);
		TestScene.Click(HelpDialog.mSelf.m_OkButton);
		Assert.Equal("3 / 6", HelpDialog.mSelf.m_PageText.text);
		TestScene.Click(HelpDialog.mSelf.m_PrevButton);
		Assert.Equal("2 / 6", HelpDialog.mSelf.m_PageText.text);
		TestScene.Click(HelpDialog.mSelf.m_CloseButton);
		Assert.False(HelpDialog.mSelf.gameObject.activeSelf);

		// the second weapon set is chosen on the equip screen
		InventoryScene.Tab("EQUIP");
		Assert.True(CheckBox.mCheckBoxs[0].m_Checked);
		TestScene.Click(CheckBox.mCheckBoxs[1].GetComponent<Clickable3DObject>());
		Assert.Equal(WeaponModWindow.WeaponSet.Set2, LevelManager.mPlayerInfo.m_CurrentWeaponSet);
		Assert.False(CheckBox.mCheckBoxs[0].m_Checked);
		Assert.True(CheckBox.mCheckBoxs[1].m_Checked);

		// what was chosen, bought or sold meanwhile is saved on the way back to the map
		LevelManager.mPlayerInfo.m_Gold = 1234;
		TestScene.Click(InventoryHUD_BG.mSelf.m_Done);
		Assert.True(MissionMap.mSelf.gameObject.activeSelf);
		Assert.False(InventoryHUD_BG.mSelf.gameObject.activeSelf);
		Assert.Equal("Mission 1", MissionMapDetailsBox.mSelf.m_Title.m_Text);

		// for a second after, the map takes no press: no mission is chosen or started
		TestScene.Click(AnchorOf(MissionMap.Missions.Mission2).GetComponent<Clickable3DObject>());
		TestScene.Click(TestScene.Find("Start Mission"));
		Assert.Equal(MissionMap.Missions.Mission1, MissionMap.mSelectedMission);
		Assert.Equal(ScreenFade.FadeState.None, ScreenFade.mSelf.CurrentState);
		// Formatted as C0 in the running culture, as the caption is, rather than compared to a
		// fixed string.
		Assert.Equal(1234.ToString("C0"), MissionMap.mSelf.m_GoldCaption.text);
		// The save is expected within the following second.
		TestScene.Run(1f);
		Assert.Contains("Gold=\"1234\"", PlayerPrefs.GetString(SaveSlots.CurrentSaveKey));
		// Set2 is stored as "1".
		Assert.Contains("CurrentWeaponSet=\"1\"", PlayerPrefs.GetString(SaveSlots.CurrentSaveKey));
	}
}
