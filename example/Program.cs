using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays one mission (dotnet run --project example -- Mission1 [Normal]) and prints what
/// the game reports: spawns, kills and score as they happen, then the summary or game over.
/// </summary>
public static class Program
{
	/// <summary>
	/// 60 * 60 * 15 = 54000 frames. A mission still running then ends as FrameCap, and Main returns
	/// 2.
	/// </summary>
	const int FrameCap = 60 * 60 * 15;

	public static int Main(string[] args)
	{
		MissionMap.Missions mission;
		SaveSlots.Difficulty difficulty = SaveSlots.Difficulty.Easy;
		// Difficulty stays Easy when no second argument is given. TheEnd is a value of the enum
		// but is refused as a mission.
		if (args.Length < 1 || !Named(args[0], out mission) || mission == MissionMap.Missions.TheEnd || (args.Length > 1 && !Named(args[1], out difficulty)))
		{
			Console.WriteLine("usage: dotnet run --project example -- Mission1..Mission48 [" + string.Join("|", Enum.GetNames(typeof(SaveSlots.Difficulty))) + "]");
			return 1;
		}

		// The player's saved data lives in a fresh folder for this run.
		string prefs = Path.Combine(Path.GetTempPath(), "spacecommando-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(prefs);
		Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", prefs);
		try
		{
			MissionScene.Open(mission, difficulty);
			Console.WriteLine(mission + " (" + MissionSpawnManager.mCurrentMissionType + ", " + difficulty + ")");
			// Only sprites in mAllSprites at this point get handlers; sprites added to it later
			// print nothing.
			foreach (SpriteBase sprite in SpriteBase.mAllSprites)
				if (sprite.m_IsShootableEnemy || sprite.m_LayerName == "Player")
					Watch(sprite);

			LevelManager level = LevelManager.mSelf;
			string state = "";
			MissionScene.Outcome outcome = MissionScene.Play(FrameCap, () =>
			{
				// The state is printed only when its text differs from the last one printed; the
				// text always starts with "game ", so the first call prints.
				string now = "game " + level.m_GameState + ", challenge " + level.m_MissionChallengeState + ", checkpoints " + level.m_CheckPoints.Count;
				if (now != state)
					Print(state = now);
				return false;
			});

			SceneInfo scene = LevelManager.mSceneInfo;
			Console.WriteLine("-- " + outcome + " after " + Time.frameCount + " frames: score " + scene.m_Score + ", kills " + scene.m_EnemiesKilled + "/" + scene.m_EnemiesSpawned
				+ ", damage " + scene.m_MissionTotalDamage + ", time " + scene.MissionTimeFormatted + ", lives " + LevelManager.mPlayerInfo.m_Lives + ", gold " + LevelManager.mPlayerInfo.m_Gold);
			if (outcome == MissionScene.Outcome.Complete)
			{
				foreach (MissionSummaryStatRow row in MissionSummary.mSelf.m_MissionSummaryStatRows)
					if (row.gameObject.activeSelf)
						Console.WriteLine("   " + row.m_TypingText_Caption.m_Text + " " + row.m_TypingText_Value.m_Text + ", stars " + row.StarCount);
				Console.WriteLine("   saved: " + SharedCode.PlayerInfo.GetMissionNode(mission).OuterXml);
			}
			else if (outcome == MissionScene.Outcome.FrameCap)
				Console.WriteLine("   the frame cap (" + FrameCap + ") was hit");
			// Exit codes are 1 for bad arguments, 2 when the cap was hit, and 0 for both a
			// completed mission and game over.
			return outcome == MissionScene.Outcome.FrameCap ? 2 : 0;
		}
		finally
		{
			Directory.Delete(prefs, true);
		}
	}

	/// <summary>A name of the enum, in any case; Enum.TryParse alone would also take numbers.</summary>
	static bool Named<T>(string text, out T value) where T : struct
	{
		value = default(T);
		// The name check comes first, so text such as "3" is refused even though TryParse alone
		// would accept it.
		return Enum.GetNames(typeof(T)).Contains(text, StringComparer.OrdinalIgnoreCase) && Enum.TryParse(text, true, out value);
	}

	static void Watch(SpriteBase sprite)
	{
		// Unity names instantiated copies with a (Clone) suffix, so this prints the prefab's name.
		// The name is read once here, not when the events fire.
		string name = sprite.name.Replace("(Clone)", "");
		sprite.OnSpriteSpawn += s => Print("spawn " + name + " at (" + s.m_Transform.position.x.ToString("0.0") + ", " + s.m_Transform.position.y.ToString("0.0") + ")");
		sprite.OnSpriteDetonate += s => Print(s.m_LayerName == "Player" ? "ship lost, lives " + LevelManager.mPlayerInfo.m_Lives
			: "destroyed " + name + ", score " + LevelManager.mSceneInfo.m_Score + ", kills " + LevelManager.mSceneInfo.m_EnemiesKilled);
	}

	static void Print(string what)
	{
		Console.WriteLine(LevelManager.mSceneInfo.m_Time.ToString("000.00") + "  " + what);
	}
}
