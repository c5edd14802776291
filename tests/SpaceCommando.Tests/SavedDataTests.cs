using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The saved data the jobs rest on: add-in counts, a save slot's progress and mission stars;
/// each test keeps its PlayerPrefs in a fresh folder and reloads it as a new run would.
/// </summary>
public class SavedDataTests : IDisposable
{
	readonly string m_Dir;

	public SavedDataTests()
	{
		m_Dir = TestScene.Open();
		NewRun();

		Profiles.mCurrentProfile = "Ann";
		SaveSlots.mCurrentSaveSlotID = "1";
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Normal;
		LevelManager.LoadPlayerInfo();
	}

	public void Dispose()
	{
		TestScene.Close(m_Dir);
	}

	/// <summary>
	/// What a restart of the game does: PlayerPrefs read back from the file, statics loaded anew.
	/// </summary>
	static void NewRun()
	{
		Engine.Reset();
		SharedCode.AddIns.Load(true);
	}

	/// <summary>
	/// As AddInsTile.UseUnmanagedAddin uses a gold add-in.
	/// </summary>
	static void UseGold10k()
	{
		LevelManager.mPlayerInfo.IncrementGold(10000);
		SharedCode.AddIns.UseAddIn(AddInsWindow.AddInType.gold_10k, 1);
	}

	static int Count(AddInsWindow.AddInType type)
	{
		return SharedCode.AddIns.GetPurchasedAddins(type);
	}

	[Fact]
	public void UsedConsumableIsGivenBackUntilTheProgressIsSaved()
	{
		AddInsWindowItem.PurchaseComplete(AddInsWindow.AddInType.gold_10k, 2);

		UseGold10k();
		SharedCode.AddIns.CheckpointReached();
		UseGold10k();
		Assert.Equal(0, Count(AddInsWindow.AddInType.gold_10k));

		// Back to the checkpoint, then the mission restarted: the gold goes, the add-ins come back.
		SharedCode.AddIns.ResetToCheckpoint();
		Assert.Equal(1, Count(AddInsWindow.AddInType.gold_10k));
		SharedCode.AddIns.ResetToMission();
		LevelManager.LoadPlayerInfo();
		Assert.Equal(2, Count(AddInsWindow.AddInType.gold_10k));
		Assert.Equal(0, LevelManager.mPlayerInfo.m_Gold);

		// Used and saved (SavingMessage): final, also in the next run.
		UseGold10k();
		LevelManager.mPlayerInfo.Save(false);
		SharedCode.AddIns.ResetToMission();
		NewRun();
		LevelManager.LoadPlayerInfo();
		Assert.Equal(1, Count(AddInsWindow.AddInType.gold_10k));
		Assert.Equal(10000, LevelManager.mPlayerInfo.m_Gold);
	}

	[Fact]
	public void OneTimeAddInCountsOnceAndOnlyWhenBought()
	{
		Assert.Equal(0, Count(AddInsWindow.AddInType.mission_pack_1));

		// Bought twice (e.g. a restore after a purchase): still exactly 1, which the Deep Space
		// check (`!= 1`) needs.
		AddInsWindowItem.PurchaseComplete(AddInsWindow.AddInType.mission_pack_1, 1);
		AddInsWindowItem.PurchaseComplete(AddInsWindow.AddInType.mission_pack_1, 1);
		SharedCode.AddIns.ResetToMission();
		NewRun();

		Assert.Equal(1, Count(AddInsWindow.AddInType.mission_pack_1));
		Assert.Equal(0, Count(AddInsWindow.AddInType.adfree));
		Assert.Equal(0, Count(AddInsWindow.AddInType.advanced_stacking));
	}

	[Fact]
	public void ProgressIsKeptPerSaveSlotWithItsDifficulty()
	{
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.hard;
		SharedCode.PlayerInfo player = LevelManager.mPlayerInfo;
		player.m_Gold = 1234;
		player.m_Level = 3;
		player.m_HighestMissionCompleted = 4;
		player.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Missile_Standard] = 1;
		player.m_WeaponModifiers[(int)WeaponModWindow.WeaponSet.Set2, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard] = 2;
		player.m_CurrentWeaponSet = WeaponModWindow.WeaponSet.Set2;
		player.Save(false);

		SaveSlots.mCurrentSaveSlotID = "2";
		LevelManager.LoadPlayerInfo();
		Assert.Equal(0, LevelManager.mPlayerInfo.m_Gold);
		Assert.Equal(-1, LevelManager.mPlayerInfo.m_HighestMissionCompleted);

		NewRun();
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Easy;
		SaveSlots.mCurrentSaveSlotID = "1";
		LevelManager.LoadPlayerInfo();
		player = LevelManager.mPlayerInfo;
		Assert.Equal(SaveSlots.Difficulty.hard, SaveSlots.mCurrentDifficulty);
		Assert.Equal(1234, player.m_Gold);
		Assert.Equal(3, player.m_Level);
		Assert.Equal(4, player.m_HighestMissionCompleted);
		Assert.Equal(1, player.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Missile_Standard]);
		Assert.Equal(2, player.m_WeaponModifiers[(int)WeaponModWindow.WeaponSet.Set2, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard]);
		Assert.Equal(WeaponModWindow.WeaponSet.Set2, player.m_CurrentWeaponSet);
	}

	[Fact]
	public void PlayTimeIsNeitherLostNorCountedTwiceWhenACheckpointIsLoaded()
	{
		LevelManager.mPlayerInfo.Save(false);
		LevelManager.mPlayerInfo.m_TotalPlaytime += 10f;
		SharedCode.PlayerInfo checkpoint = null;
		LevelManager.mPlayerInfo.CopyTo(ref checkpoint);
		LevelManager.mPlayerInfo.m_TotalPlaytime += 15f;

		// As LevelManager.LoadCheckpoint, then 5 more seconds and a save.
		LevelManager.mPlayerInfo.SaveCumulativeStats();
		checkpoint.CopyTo(ref LevelManager.mPlayerInfo);
		LevelManager.mPlayerInfo.m_TotalPlaytime += 5f;
		LevelManager.mPlayerInfo.Save(false);

		LevelManager.LoadPlayerInfo();
		Assert.Equal(30f, LevelManager.mPlayerInfo.m_TotalPlaytime, 3);
	}

	[Fact]
	public void MissionStarsKeepTheBestRun()
	{
		MissionMap.Missions mission = MissionMap.Missions.Mission1;
		while (MissionSpawnManager.GetMissionType(mission) != MissionSpawnManager.MissionType.HenchmenBattle)
			mission++;
		MissionMap.mSelectedMission = mission;

		// A flawless run, then a poor one; each saved as the mission summary does.
		SaveRun(0f, 60f, 10);
		SaveRun(100000f, 1000f, 0);

		for (int row = 0; row < 3; row++)
			Assert.Equal("3", SharedCode.PlayerInfo.GetMissionNode().GetAttributeValue("Stars" + (MissionMapStarRow.RowType)row));
		Assert.Equal(string.Empty, SharedCode.PlayerInfo.GetMissionNode(mission + 1).GetAttributeValue("StarsHealth"));
	}

	static void SaveRun(float damage, float seconds, int kills)
	{
		LevelManager.mSceneInfo = new SceneInfo();
		LevelManager.mSceneInfo.SetRequirements(60f, 1, 100);
		LevelManager.mSceneInfo.m_MissionTotalDamage = damage;
		LevelManager.mSceneInfo.m_MissionPlayTime_InSeconds = seconds;
		LevelManager.mSceneInfo.m_EnemiesSpawned = 10;
		LevelManager.mSceneInfo.m_EnemiesKilled = kills;
		LevelManager.mPlayerInfo.Save(true);
	}
}
