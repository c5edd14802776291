using System;
using System.Linq;
using UnityEngine;
using Xunit;
using SpaceCommando.Framework;

/// <summary>
/// Missions played through the start's own scene (example/MissionScene.cs): a henchmen, a boss and a
/// sequence mission flown to their summary, game over and its three ways on, the briefing, the pause
/// menu and the tutorial; then the rules those rest on.
/// </summary>
public class MissionTests : IDisposable
{
	const int Cap = 20000;
	readonly string m_Dir;

	public MissionTests()
	{
		m_Dir = TestScene.Open();
		UnityEngine.Random.seed = 7;
		MissionScene.mFrameTime = 1f / 30f;
	}

	public void Dispose()
	{
		MissionScene.mFrameTime = 1f / 60f;
		TestScene.Close(m_Dir);
		SpriteBase.ResetStatic();
	}

	static void Step(int frames)
	{
		for (int i = 0; i < frames; i++)
			Engine.Step(MissionScene.mFrameTime);
	}

	static int Stars(MissionMap.Missions mission, MissionMapStarRow.RowType row)
	{
		return SharedCode.ParseInt(SharedCode.GetAttributeValue(SharedCode.PlayerInfo.GetMissionNode(mission), "Stars" + row));
	}

	/// <summary>
	/// The summary's rows for the mission's kind typed out, and their stars kept in the slot.
	/// </summary>
	static void AssertSummarySaved(MissionMap.Missions mission, int rows)
	{
		MissionSummaryStatRow[] shown = MissionSummary.mSelf.m_MissionSummaryStatRows.Where(r => r.gameObject.activeSelf).ToArray();
		Assert.Equal(rows, shown.Length);
		foreach (MissionSummaryStatRow row in shown)
		{
			Assert.NotEqual("", row.m_TypingText_Value.m_Text);
			Assert.Equal(row.StarCount, Stars(mission, row.m_RowType));
		}
		SharedCode.PlayerInfo saved = new SharedCode.PlayerInfo();
		saved.Load();
		Assert.Equal((int)mission, saved.m_HighestMissionCompleted);
		Assert.Equal(1, saved.m_TotalMissionsCompleted);

		// Next goes back to the mission map.
		Assert.Equal(MissionScene.Outcome.MissionMap, MissionScene.Play(300));
		Assert.True(MissionMap.mMissionCompletedLastGame);
	}

	/// <summary>
	/// What an enemy's hit does to the ship when it takes more than the ship has.
	/// </summary>
	static void ShipHit()
	{
		SpriteBase ship = PlayerShip.mSelf.m_SpriteBase;
		if (ship.ApplyDamage(10000))
			ship.Detonate();
	}

	static void PlayToGameOver()
	{
		Assert.Equal(MissionScene.Outcome.GameOver, MissionScene.Play(Cap, () =>
		{
			if (PlayerShip.mSelf.m_IsAlive && LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing)
				ShipHit();
			return false;
		}));
	}

	[Fact]
	public void AHenchmenMissionIsFlownToItsSummaryAndItsStarsAreSaved()
	{
		MissionScene.Open(MissionMap.Missions.Mission1, SaveSlots.Difficulty.Easy);
		Assert.Equal(MissionScene.Outcome.Complete, MissionScene.Play(Cap));

		// The first closing wave saved the checkpoint, the second ended the mission.
		Assert.Single(LevelManager.mSelf.m_CheckPoints);
		Assert.True(LevelManager.mSceneInfo.m_EnemiesKilled > 0);
		AssertSummarySaved(MissionMap.Missions.Mission1, 3);
	}

	[Fact]
	public void ABossMissionEndsWhenTheBossIsKilledAndItsLootIsGone()
	{
		MissionScene.Open(MissionMap.Missions.Mission6, SaveSlots.Difficulty.Easy);
		Assert.Equal(MissionScene.Outcome.Complete, MissionScene.Play(Cap));

		Assert.True(LevelManager.mSelf.m_AllBossesKilled);
		Assert.True(MissionSpawnManager.mSelf.m_BossManager.AreAllShipsAvailable());
		Assert.All(MissionSpawnManager.mSelf.m_BossManager.m_EnemyBossShips[0].m_EnemyShipChildren, gun => Assert.True(gun.m_SpriteBase.m_Available));
		Assert.True(LevelManager.mSceneInfo.m_PickupsSpawned > 0);
		AssertSummarySaved(MissionMap.Missions.Mission6, 2);
	}

	[Fact]
	public void ASequenceMissionEndsWhenItsFinalPatternIsFlownThrough()
	{
		MissionScene.Open(MissionMap.Missions.Mission3, SaveSlots.Difficulty.Easy);
		int asteroids = 0;
		foreach (ProjectileManager area in EnvironmentList.mSelf.m_FinalSequenceManager.GetComponentsInChildren<ProjectileManager>())
			foreach (Projectile asteroid in area.m_Projectiles)
				asteroid.m_SpriteBase.OnSpriteSpawn += s => asteroids++;
		Assert.Equal(MissionScene.Outcome.Complete, MissionScene.Play(Cap));

		// Its pattern, Asteroids1, holds 15 asteroids.
		Assert.Equal(15, asteroids);
		Assert.True(EnvironmentList.mSelf.m_FinalSequenceManager.AreAllProjectilesAvailable());
		AssertSummarySaved(MissionMap.Missions.Mission3, 1);
	}

	[Fact]
	public void GameOverOffersTheCheckpointARestartAndTheWayOut()
	{
		MissionScene.Open(MissionMap.Missions.Mission1, SaveSlots.Difficulty.Easy);
		MissionScene.Play(Cap, () => LevelManager.mSelf.m_CheckPoints.Count > 0);
		CheckPoint checkpoint = LevelManager.mSelf.m_CheckPoints[0];
		PlayToGameOver();
		Assert.Equal(0, LevelManager.mPlayerInfo.m_Lives);
		Assert.True(GameOverBG.mSelf.m_CheckpointButton.enabled);

		// The checkpoint puts back the moment it was taken and play goes on from there.
		MissionScene.Press(GameOverBG.mSelf.m_CheckpointButton);
		MissionScene.Play(Cap, () => LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing);
		Assert.Equal(checkpoint.m_SceneInfo.m_Score, LevelManager.mSceneInfo.m_Score);
		Assert.Equal(checkpoint.m_PlayerInfo.m_Lives, LevelManager.mPlayerInfo.m_Lives);
		Assert.True(PlayerShip.mSelf.m_IsAlive);
		Assert.Equal(checkpoint.m_PlayerHealth, PlayerShip.mSelf.m_SpriteBase.m_Health);

		// A restart begins the mission again at its briefing.
		PlayToGameOver();
		MissionScene.Press(GameOverBG.mSelf.m_RestartButton);
		Step(150);
		Assert.True(MissionControlBG.mSelf.gameObject.activeSelf);
		Assert.Equal(LevelManager.GameState.Initializing, LevelManager.mSelf.m_GameState);
		Assert.Empty(LevelManager.mSelf.m_CheckPoints);
		Assert.Equal(0, LevelManager.mSceneInfo.m_Score);
		Assert.Equal(3, LevelManager.mPlayerInfo.m_Lives);

		// Exit leaves for the mission map.
		PlayToGameOver();
		MissionScene.Press(GameOverBG.mSelf.m_ExitButton);
		Assert.Equal(MissionScene.Outcome.MissionMap, MissionScene.Play(300));
	}

	/// <summary>
	/// The mission scene with its pause menu: the inventory screen with the menu's tabs.
	/// </summary>
	static void OpenWithMenu()
	{
		MissionScene.Open(MissionMap.Missions.Mission1, SaveSlots.Difficulty.Easy);
		InventoryScene.BuildScene(true);
		InventoryHUD_BG.mLastSelectedScreen = "MENU";
		MenuOverlay.mLastSelectedMenu = "Mission";
	}

	[Fact]
	public void TheBriefingHoldsTheMissionUntilPlayAndItsShipConfigComesBackToIt()
	{
		OpenWithMenu();
		Step(60);
		Assert.True(MissionControlBG.mSelf.m_PlayButton.gameObject.activeInHierarchy);
		Assert.Equal(LevelManager.GameState.Initializing, LevelManager.mSelf.m_GameState);
		Assert.Equal(0f, LevelManager.mSceneInfo.m_Time);

		MissionScene.Press(MissionControlBG.mSelf.m_ConfigButton);
		Assert.True(InventoryHUD_BG.mSelf.gameObject.activeSelf);
		Assert.Equal(InventoryHUD_BG.MenuSource.Pregame, InventoryHUD_BG.mSelf.m_MenuSource);
		Assert.False(MissionControlBG.mSelf.gameObject.activeSelf);
		// Before play the mission cannot be begun again.
		MissionScene.Press(TestScene.Find("Mission"));
		Assert.False(MissionMenu.mSelf.m_Restart.enabled);
		MissionScene.Press(InventoryHUD_BG.mSelf.m_Done);
		Assert.False(PauseButton.mGamePaused);
		Assert.True(MissionControlBG.mSelf.m_PlayButton.gameObject.activeInHierarchy);

		MissionScene.Press(MissionControlBG.mSelf.m_PlayButton);
		Step(30);
		Assert.False(MissionControlBG.mSelf.gameObject.activeSelf);
		Assert.Equal(LevelManager.GameState.Playing, LevelManager.mSelf.m_GameState);
		Step(30);
		Assert.True(LevelManager.mSceneInfo.m_Time > 0.9f);

		// Paused in play, the mission can be begun again.
		MissionScene.Press(PauseButton.mSelf.m_Clickable3DObject);
		Assert.True(MissionMenu.mSelf.m_Restart.enabled);
	}

	[Fact]
	public void PauseFreezesTheMissionAndItsMenuRestoresTheCheckpointOrLeaves()
	{
		OpenWithMenu();
		MissionScene.Play(Cap, () => LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing);
		Step(30);
		MissionScene.Press(PauseButton.mSelf.m_Clickable3DObject);
		Assert.True(PauseButton.mGamePaused);
		Assert.True(MissionMenu.mSelf.gameObject.activeInHierarchy);
		Assert.Equal(MissionMap.GetDescriptionForMission(MissionMap.Missions.Mission1), MissionMenu.mSelf.m_CenterBoxHeading.text);
		Assert.False(MissionMenu.mSelf.m_Checkpoint.enabled);
		float time = LevelManager.mSceneInfo.m_Time;
		Step(60);
		Assert.Equal(time, LevelManager.mSceneInfo.m_Time);

		// Done plays on.
		MissionScene.Press(InventoryHUD_BG.mSelf.m_Done);
		Assert.False(PauseButton.mGamePaused);
		Step(30);
		Assert.True(LevelManager.mSceneInfo.m_Time > time);

		// From the menu, the checkpoint puts back the moment it was taken.
		MissionScene.Play(Cap, () => LevelManager.mSelf.m_CheckPoints.Count > 0);
		CheckPoint checkpoint = LevelManager.mSelf.m_CheckPoints[0];
		MissionScene.Play(150);
		MissionScene.Press(PauseButton.mSelf.m_Clickable3DObject);
		// A level gained since the last pause opens the menu on its stats; the menu is a tab away.
		Assert.Equal("STATS", InventoryHUD_BG.mLastSelectedScreen);
		InventoryScene.Tab("MENU");
		Assert.True(MissionMenu.mSelf.m_Checkpoint.enabled);
		MissionScene.Press(MissionMenu.mSelf.m_Checkpoint);
		Assert.False(PauseButton.mGamePaused);
		MissionScene.Play(Cap, () => LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing);
		Assert.InRange(LevelManager.mSceneInfo.m_Time, checkpoint.m_SceneInfo.m_Time, checkpoint.m_SceneInfo.m_Time + 0.5f);
		Assert.Equal(checkpoint.m_SceneInfo.m_Score, LevelManager.mSceneInfo.m_Score);
		Assert.Equal(3, LevelManager.mPlayerInfo.m_Lives);

		// Exit leaves for the mission map.
		MissionScene.Press(PauseButton.mSelf.m_Clickable3DObject);
		MissionScene.Press(MissionMenu.mSelf.m_Exit);
		Assert.Equal(MissionScene.Outcome.MissionMap, MissionScene.Play(300));
		Assert.False(PauseButton.mGamePaused);
	}

	[Fact]
	public void AMissionBegunAgainGivesTheShipItsControlsAndGunsAtOnce()
	{
		// Late in a mission the player fires, pauses and plays on (Done holds the ship still a
		// moment), then restarts from the menu: the clock starts again from nothing and the ship
		// is back at its start spot. The new slot's weapons are the save-slot screen's own.
		OpenWithMenu();
		Vector3 spot = PlayerShip.mSelf.m_Transform.position;
		MissionScene.Play(Cap, () => LevelManager.mSceneInfo.m_Time > 20f);
		Assert.NotEqual(spot, PlayerShip.mSelf.m_Transform.position);
		MissionScene.Press(PauseButton.mSelf.m_Clickable3DObject);
		MissionScene.Press(InventoryHUD_BG.mSelf.m_Done);
		MissionScene.Press(PauseButton.mSelf.m_Clickable3DObject);
		InventoryScene.Tab("MENU");
		MissionScene.Press(MissionMenu.mSelf.m_Restart);
		MissionScene.Play(Cap, () => LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing);
		Assert.Equal(0, LevelManager.mSceneInfo.m_ShotsFired);

		Vector3 start = PlayerShip.mSelf.m_Transform.position;
		Assert.Equal(spot, start);
		Input.mousePosition = Camera.main.WorldToScreenPoint(start + new Vector3(0f, 2f, 0f));
		Input.SetMouseButton(0, true);
		Step(15);
		Input.SetMouseButton(0, false);
		Assert.True(PlayerShip.mSelf.m_Transform.position.y > start.y + 0.5f);
		Assert.True(LevelManager.mSceneInfo.m_ShotsFired > 0);
	}

	static string Words(string text)
	{
		return string.Concat(text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
	}

	/// <summary>
	/// A finger held on the screen and drawn toward the nearest pickup (up, when there is none).
	/// </summary>
	static void Fly(int frames)
	{
		Vector3 finger = PlayerShip.mSelf.m_Transform.position;
		Input.SetMouseButton(0, true);
		for (int i = 0; i < frames; i++)
		{
			SpriteBase pickup = SpriteBase.mAllSprites.Where(s => s.m_LayerName == "Pickup" && !s.m_Available && s.m_CurrentlyInScreen)
				.OrderBy(s => (s.m_Transform.position - PlayerShip.mSelf.m_Transform.position).sqrMagnitude).FirstOrDefault();
			Vector3 way = pickup != null ? pickup.m_Transform.position - PlayerShip.mSelf.m_Transform.position : new Vector3(0f, 0.1f, 0f);
			finger += way.magnitude > 0.3f ? way.normalized * 0.3f : way;
			Input.mousePosition = Camera.main.WorldToScreenPoint(finger);
			Step(1);
		}
		Input.SetMouseButton(0, false);
		Step(1);
	}

	[Fact]
	public void TheTutorialIsFlownLessonByLessonAndLeavesForTheMap()
	{
		MissionScene.OpenTutorial();
		InventoryScene.BuildScene(true);
		InventoryHUD_BG.mLastSelectedScreen = "MENU";
		Step(60);
		Assert.True(LevelManager.mSelf.m_IsTutorialLevel);
		Assert.Equal(LevelManager.GameState.Playing, LevelManager.mSelf.m_GameState);

		// What each lesson asks; the others are read and passed with Ok.
		Action pause = () => MissionScene.Press(PauseButton.mSelf.m_Clickable3DObject);
		Action done = () => MissionScene.Press(InventoryHUD_BG.mSelf.m_Done);
		var lessons = new System.Collections.Generic.Dictionary<TutorialMessage.TutorialIndex, Action>
		{
			{ TutorialMessage.TutorialIndex.Movement, () => Fly(60) },
			{ TutorialMessage.TutorialIndex.Movement3, pause },
			{ TutorialMessage.TutorialIndex.Movement4, () => MissionScene.Press(TestScene.Find("Controls")) },
			{ TutorialMessage.TutorialIndex.Movement5, done },
			{ TutorialMessage.TutorialIndex.Pickups2, () => Fly(200) },
			{ TutorialMessage.TutorialIndex.EquippingWeapons, pause },
			{ TutorialMessage.TutorialIndex.EquippingWeapons3, () => InventoryScene.Tab("EQUIP") },
			{ TutorialMessage.TutorialIndex.EquippingWeapons4, () =>
			{
				for (int i = 0; i < 2; i++)
					TestScene.Drag(StoreWindow.mStoreWindows[2].m_Items[(int)WeaponButton.WeaponType.Warhead_Cannon_Standard + i].m_Transform.position, WeaponModWindow.mWeaponModWindows[0, i].transform.position);
			} },
			{ TutorialMessage.TutorialIndex.EquippingWeapons5, done },
			{ TutorialMessage.TutorialIndex.EquippingWeapons6, () => Fly(60) },
			{ TutorialMessage.TutorialIndex.WeaponButton2, () => Fly(200) },
			{ TutorialMessage.TutorialIndex.WeaponButton3, () => MissionScene.Tap(UnityEngine.Object.FindObjectsOfType<WeaponButton>()[0].transform.position) },
			{ TutorialMessage.TutorialIndex.Store1, pause },
			{ TutorialMessage.TutorialIndex.Store2, () => InventoryScene.Tab("SHOP") },
			{ TutorialMessage.TutorialIndex.Store4, () => TestScene.Drag(StoreWindow.mStoreWindows[0].m_Items[(int)WeaponButton.WeaponType.Useable_SpiralBlast].m_Transform.position, StoreWindow.mStoreWindows[1].transform.position) },
			{ TutorialMessage.TutorialIndex.Stats1, () => InventoryScene.Tab("STATS") },
			{ TutorialMessage.TutorialIndex.Stats2, () => TestScene.Click(StatsOverlay.mSelf.GetComponentInChildren<AttributeLineBlockRow>().m_AddButton) },
			{ TutorialMessage.TutorialIndex.Stats3, done },
		};
		foreach (TutorialMessage.TutorialIndex lesson in Enum.GetValues(typeof(TutorialMessage.TutorialIndex)))
		{
			Step(120);
			Assert.Equal(Words(TutorialMessage.mSelf.GetMessage(lesson)), Words(TutorialMessage.mSelf.m_Caption.m_Text));
			Action act;
			if (lessons.TryGetValue(lesson, out act))
				act();
			else
				MissionScene.Press(TutorialMessage.mSelf.m_OkButton);
			Step(45);
		}

		// The last Ok leaves for the map with the tutorial marked flown; the slot keeps the new
		// game's cannon and missile fitted, and nothing of the tutorial's.
		Step(90);
		Assert.Equal("MissionMap", Application.loadedLevelName);
		Assert.Equal("1", Profiles.GetProfileAttribute("TutorialComplete", "0"));
		SharedCode.PlayerInfo saved = new SharedCode.PlayerInfo();
		saved.Load();
		Assert.Equal(1, saved.m_WeaponModifiers[0, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard]);
		Assert.Equal(1, saved.m_WeaponModifiers[0, (int)WeaponButton.WeaponType.Warhead_Missile_Standard]);
		Assert.Equal(0, saved.m_WeaponModifiers[0, (int)WeaponButton.WeaponType.Useable_SpiralBlast] + saved.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_SpiralBlast]);
	}
}
