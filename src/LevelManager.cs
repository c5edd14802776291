/*
 * Runs one mission scene. Awake publishes this instance and fresh static player and scene info.
 * Start caches the scene objects that resets need, then either starts the level or, for prototype
 * levels, only initializes spawning and weapon mods. Each frame, Update advances a scene clock,
 * fires due timed invokes and moves the mission challenge from NotStarted through Queued and
 * Started to Completed. Restarting, loading a checkpoint and loading a backup all copy or reload
 * player and scene info, reapply it to the HUD and weapons, and reset sprites and backgrounds.
 * Mission completion and game over both end in the Over state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using static SharedCode;

using SpaceCommando.Framework;

/// <summary>
/// Other scripts reach this class through mSelf, which each Awake overwrites, so one instance per
/// scene is expected.
/// </summary>
public class LevelManager : MonoBehaviour
{
	/// <summary>
	/// Outside tutorial and prototype levels, the mission logic in Update runs only while Playing.
	/// HandleGameOver uses Over to act only once.
	/// </summary>
	public enum GameState
	{
		Initializing,
		Playing,
		Over
	};
	[HideInInspector]
	public GameState m_GameState;

	public float m_SequenceDuration;
	
	/// <summary>
	/// Scene time when the final henchmen wave was first seen cleared, with 0 meaning not yet. For
	/// example, if the wave clears at 40.0, EndMissionChallenge runs on the first frame after 42.0.
	/// </summary>
	private float m_EndMissionStarted;
	
	/// <summary>
	/// These calls are timed on the scene clock rather than Unity time, so they do not advance
	/// while paused or while not Playing.
	/// </summary>
	private List<GameplayInvoke> m_GameplayInvokes = new List<GameplayInvoke>();
	
	#region Static Member Declarations
	
	/// <summary>
	/// Awake and LoadPlayerInfo replace this object, and checkpoint loads pass it by ref to CopyTo,
	/// so read it through this field each time rather than caching the instance.
	/// </summary>
	public static PlayerInfo mPlayerInfo;
	
	/// <summary>
	/// Its m_Time is the clock used by invokes, shield restores and the end-of-mission delay.
	/// StartLevel swaps in a new instance before setting requirements.
	/// </summary>
	public static SceneInfo mSceneInfo;
	
	#endregion
	
	#region Public Member Declarations
	
	/// <summary>
	/// Saved in order. LoadCheckpoint restores the last entry, StartLevel clears the list, and its
	/// count against m_CheckPointCount decides when a henchmen mission ends.
	/// </summary>
	[HideInInspector]
	public List<CheckPoint> m_CheckPoints;
	
	/// <summary>
	/// These arrays are filled once in Start, and the reset loops skip them while they are still
	/// null. The planet and background arrays are also handed to CheckPoint, so their order must
	/// match the indices of the saved positions.
	/// </summary>
	private ScrollingBackground[] m_Backgrounds;
	private ProjectileManager[] m_ProjectileManagers;
	private EnemyManager[] m_EnemyManagers;
	private Planet[] m_Planets;
	private PatternSpawnManager[] m_PatternSpawnManagers;
	private BackgroundSpriteManager[] m_BackgroundSpriteManagers;
	private AsteroidSpawnManager[] m_AsteroidSpawnManagers;
	
	private int m_spriteBaseCount;
	
	/// <summary>
	/// How many checkpoints a henchmen battle saves before it ends. Boss and sequence missions set
	/// it to 0 when they queue their challenge.
	/// </summary>
	private int m_CheckPointCount = 1;

	public float m_GameOverDelay = 5.0f;
	
	public float m_CheckpointLoadDelay = 3.0f;
	
	#endregion
	
	#region New Unity Mission Structure.
	
	
	/// <summary>
	/// NotStarted becomes Queued in QueueMissionChallenge. Queued becomes Started when the delayed
	/// StartMissionChallenge fires, and EndMissionChallenge sets Completed.
	/// </summary>
	[HideInInspector]
	public MissionChallengeState m_MissionChallengeState;
	
	
	/// <summary>
	/// Prototype levels never call StartLevel. Their scene clock runs every frame, whatever the
	/// game state or pause flag.
	/// </summary>
	public bool m_IsPrototypeLevel;
	/// <summary>
	/// Tutorial levels keep default player info, start Playing at once and show the welcome message
	/// after the fade-in.
	/// </summary>
	public bool m_IsTutorialLevel;
	/// <summary>
	/// Every reset path clears this flag, and a boss battle completes only after it becomes true.
	/// </summary>
	[HideInInspector]
	public bool m_AllBossesKilled;
	/// <summary>
	/// While this is set, mission play time stops counting, but the scene clock keeps running.
	/// </summary>
	[HideInInspector]
	public bool m_AllBossesDying;
	
	/// <summary>
	/// True when StartLevel restored a stored backup. ReStartLevel then skips its own resets, and
	/// the fade-in handler allows play to begin.
	/// </summary>
	private bool m_BackupLoaded;
	
	public enum MissionChallengeState
	{
		NotStarted,
		SavingCheckpoint,
		Queued,
		Started,
		Completed
	}
	
	/// <summary>
	/// Holds a method name to call through Unity's Invoke once the scene clock reaches m_endTime.
	/// </summary>
	public struct GameplayInvoke
	{
		public GameplayInvoke(string functionName, MonoBehaviour invokingScript, float duration)
		{
			m_FunctionName = functionName;
			
			m_InvokingScript = invokingScript;
			
			// The end time is absolute scene time. For example, at scene time 12.5 a 3-second
			// duration makes the call due at 15.5. mSceneInfo must already exist.
			m_endTime = mSceneInfo.m_Time + duration;
		}
		
		public string m_FunctionName;
		
		public MonoBehaviour m_InvokingScript;
		
		public float m_endTime;
	}
	
	#endregion
	
	#region Static Member Definitions
	
	public static LevelManager mSelf;
	
	#endregion
	
	/// <summary>
	/// Awake runs before any Start in the scene, so mSelf and both static infos are ready when
	/// other scripts start.
	/// </summary>
	private void Awake()
	{
		m_CheckPoints = new List<CheckPoint>();
		
		mSelf = this;
		
		mSceneInfo = new SceneInfo();
		mPlayerInfo = new PlayerInfo();
		
		CheckPoint.LoadBackup_Awake();
		
		if (TickerTape.mSelf != null)
		{
			TickerTape.mSelf.gameObject.SetActive(false);
		}
	}
	
	private void OnDestroy()
	{

	}
	
	private void Start()
	{
		if (EnvironmentList.mSelf != null
		&& EnvironmentList.mSelf.m_FinalSequenceManager != null)
		{
			// A sequence mission's challenge ends when this manager finishes its pattern.
			EnvironmentList.mSelf.m_FinalSequenceManager.OnPatternComplete += new PatternSpawnManager.OnPatternComplete_EventHandler(m_FinalSequenceManager_OnPatternComplete);
		}
		
		MusicController.StartFadeOut(0.1f);
		
		if (SpriteBase.mAllSprites != null)
		{
			m_spriteBaseCount = SpriteBase.mAllSprites.Length;
			
			// Particle instances are created once, covering every sprite in the shared array.
			if (ParticleSpawnManager.mSelf != null)
				ParticleSpawnManager.mSelf.CreateInstances(SpriteBase.mAllSprites);
		}
		
		// Find all of the scripts that will need to be reset when the player
		// chooses to re-start a mission challenge.

		m_Backgrounds = 
			(ScrollingBackground[]) 
					FindSceneObjectsOfType(typeof(ScrollingBackground));
		
		m_ProjectileManagers = 
			(ProjectileManager[]) 
					FindSceneObjectsOfType(typeof(ProjectileManager));
		
		m_EnemyManagers = 
			(EnemyManager[]) 
					FindSceneObjectsOfType(typeof(EnemyManager));			

		m_Planets = 
			(Planet[]) 
					FindSceneObjectsOfType(typeof(Planet));
		
		m_PatternSpawnManagers = 
			(PatternSpawnManager[]) 
					FindSceneObjectsOfType(typeof(PatternSpawnManager));

		m_BackgroundSpriteManagers = 
			(BackgroundSpriteManager[])
					FindSceneObjectsOfType(typeof(BackgroundSpriteManager));

		m_AsteroidSpawnManagers = 
			(AsteroidSpawnManager[])
					FindSceneObjectsOfType(typeof(AsteroidSpawnManager));
		

		// Display message and highlight enemy on screen just before we start
		// the mission challenge.
		
		if (ScreenFade.mSelf != null)
			ScreenFade.mSelf.OnFadeComplete +=
					new ScreenFade.OnFadeComplete_EventHandler(mSelf_OnFadeComplete);
		
		AddIns.ResetToMission();

		//if we're coming from mission map or an override level
		if (!m_IsPrototypeLevel)
			StartLevel();
		else
		{
			// Prototype levels skip StartLevel and only prepare spawning, plus weapon mods when a
			// ship exists.
			if (MissionSpawnManager.mSelf != null)
				MissionSpawnManager.mSelf.Initialize();
			
			if (PlayerShip.mSelf != null)
				LevelManager.UpdateWeaponMods();
		}
	}
	
	/// <summary>
	/// Only a fade-in is handled. Outside the tutorial, play begins only if a backup was loaded or
	/// a checkpoint exists; otherwise the state is left as it is.
	/// </summary>
	private void mSelf_OnFadeComplete(ScreenFade.FadeState fadeState)
	{
		// Display tutorial if we need to
		if (fadeState == ScreenFade.FadeState.FadeIn)
		{
			if (m_IsTutorialLevel)
			{
				TutorialMessage.mSelf.Show(TutorialMessage.TutorialIndex.Welcome);
			}
			else
			{
				if (TutorialMessage.mSelf != null)
					TutorialMessage.mSelf.Hide();
				
				//if we've loaded a backup, we can start the level
				if ( m_BackupLoaded || m_CheckPoints.Count > 0 )
					m_GameState = GameState.Playing;
			}
		}
	}
	
	/// <summary>
	/// Duplicates are allowed, and callers that need a single entry check InvokeExists first.
	/// </summary>
	public void AddInvoke ( string functionName, MonoBehaviour script, float duration )
	{
		m_GameplayInvokes.Add(new GameplayInvoke(functionName, script, duration));
	}
	
	/// <summary>
	/// An entry matches only when both the method name and the target script match.
	/// </summary>
	public bool InvokeExists(string functionName, MonoBehaviour script)
	{
		return m_GameplayInvokes.FindAll(gi => gi.m_FunctionName == functionName && gi.m_InvokingScript.Equals(script)).Count > 0;
	}
	
	/// <summary>
	/// Due entries are first handed to Unity's Invoke with no delay, and then all due entries are
	/// removed in one pass. Firing before removing keeps the indices stable during the loop. For
	/// example, an entry due at 15.5 fires on the first unpaused update at scene time 15.5 or
	/// later.
	/// </summary>
	public void UpdateInvokes ()
	{
		if (m_GameplayInvokes.Count > 0)
		{
			for (int i = 0; i < m_GameplayInvokes.Count; i++)
			{
				if (m_GameplayInvokes[i].m_endTime <= mSceneInfo.m_Time)
					m_GameplayInvokes[i].m_InvokingScript.Invoke(m_GameplayInvokes[i].m_FunctionName, 0f);
			}
			
			m_GameplayInvokes.RemoveAll(obj => obj.m_endTime <= mSceneInfo.m_Time);
		}
	}
	
	public void ClearInvokes ()
	{
		m_GameplayInvokes.Clear();
	}
	
	/// <summary>
	/// Puts the mission back at its start. It clears invokes, resets the challenge and builds new
	/// scene info. It then either restores a stored backup, or loads saved player info, spawns the
	/// ship and shows MissionControlBG (a tutorial starts Playing instead).
	/// </summary>
	private void StartLevel()
	{
		ClearInvokes();
		
		InitMissionChallenge();
		
		MissionSummary.mSelf.gameObject.SetActive(false);

		mSceneInfo = new SceneInfo();
		
		m_AllBossesKilled = false;
		m_AllBossesDying = false;

		m_CheckPoints.Clear();
		MissionSpawnManager.mSelf.Initialize();
		
		int numWinConditions = 1;
		
		numWinConditions = 1;

		// Sequence missions double the win conditions, from 1 to 2.
		if (MissionSpawnManager.mCurrentMissionType == MissionSpawnManager.MissionType.Sequence)
			numWinConditions *= 2;

		int scoreRequirement = 0;
		
		scoreRequirement = 100;
		
		m_EndMissionStarted = 0f;

		// The time requirement comes from the mission spawn manager, and the score requirement is
		// fixed at 100.
		mSceneInfo.SetRequirements(MissionSpawnManager.mSelf.m_TimeRequirement, numWinConditions,
			scoreRequirement);

		mSceneInfo.m_EnemiesSpawned = MissionSpawnManager.mSelf.m_TotalEnemies;

		// The backup is tried after the requirements are set, so a restored backup's scene info is
		// copied over this fresh one.
		m_BackupLoaded = LoadBackup();

		if (!m_BackupLoaded)
		{
			LoadPlayerInfo();
			ApplyPlayerAndSceneInfo();

			if (PlayerShip.mSelf != null)
				PlayerShip.mSelf.m_SpriteBase.Spawn();
			
			if (m_IsTutorialLevel)
				mSelf.m_GameState = GameState.Playing;
			else
				MissionControlBG.mSelf.Show();
		}
	}

	public static bool IsTutorialLevel
	{
		// Returns false when no LevelManager exists.
		get { return mSelf != null && mSelf.m_IsTutorialLevel; }
	}

	/// <summary>
	/// Starts from a new PlayerInfo every time. Tutorials keep its defaults instead of loading
	/// saved data, and the current mission is recorded as the last one played.
	/// </summary>
	public static void LoadPlayerInfo()
	{
		mPlayerInfo = new PlayerInfo();

		// Make a use a completely new instance.

		if (mSelf == null || !mSelf.m_IsTutorialLevel)
			mPlayerInfo.Load();
		
		if (MissionSpawnManager.mSelf != null)
			mPlayerInfo.m_LastMissionPlayed = (int)MissionSpawnManager.mCurrentMission;
	}

	/// <summary>
	/// Needs PlayerShip.mSelf. Each mount reapplies its mods and stays enabled only if it has
	/// warheads. Each passive ship stat is the current weapon set's modifier times a fixed per-item
	/// constant. For example, a HealthRegen modifier of 2 gives twice mHealthRegenPerSecond.
	/// </summary>
	public static void UpdateWeaponMods()
	{
		PlayerShip.mSelf.ResetRotation();
		
		// Null entries in the static mount arrays are skipped.
		for (int i = 0; i < WeaponMount.mWeaponMounts.Length; i++) 
			if (WeaponMount.mWeaponMounts[i] != null) 
			{
				WeaponMount.mWeaponMounts[i].ApplyModsToProjectiles();
				
				WeaponMount.mWeaponMounts[i].enabled = WeaponMount.mWeaponMounts[i].m_HasWarheads;
			}

		for (int i = 0; i < WeaponMount_Lasers.mWeaponMount_Lasers.Length; i++)
			if (WeaponMount_Lasers.mWeaponMount_Lasers[i] != null)
			{
				WeaponMount_Lasers.mWeaponMount_Lasers[i].ApplyModsToProjectiles();
				
				WeaponMount_Lasers.mWeaponMount_Lasers[i].enabled = WeaponMount_Lasers.mWeaponMount_Lasers[i].m_HasWarheads;
			}
			
		PlayerShip.mSelf.m_RegenerationRate = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.HealthRegen] * WeaponButton.mHealthRegenPerSecond;
		
		PlayerShip.mSelf.m_GravitationalPull = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.GravitationalPull] * WeaponButton.mGravitationalPull;			
	
		
		PlayerShip.mSelf.m_ResistanceBoost = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.ResistanceChip] * WeaponButton.mResistancePerItem;
		
		PlayerShip.mSelf.m_AptitudeBoost = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.ExperienceBooster] * WeaponButton.mExperienceBoostPerItem;

		PlayerShip.mSelf.m_ShieldBoost = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.ShieldBoostChip] * WeaponButton.mShieldBoostPerItem;

		PlayerShip.mSelf.m_FortuneBoost = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.FortuneChip] * WeaponButton.mFortuneBoostPerItem;
		
		PlayerShip.mSelf.m_DamageBoost =  LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.DamageBoostChip] * WeaponButton.mDamageBoostPerItem;
		
		PlayerShip.mSelf.m_TurretBoost = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.TurretBoost] * WeaponButton.mTurretBoostPerItem;

		// Every weapon type up to LENGTH is refreshed after the ship stats change.
		for (WeaponButton.WeaponType type = 0; (int)type < (int)WeaponButton.WeaponType.LENGTH; type++)
			WeaponButton.UpdateWeapon(type);
		
		if (PlayerHealthMeter3D.mSelf != null)
			PlayerHealthMeter3D.mSelf.Initialize();
	}

	/// <summary>
	/// Refreshes the HUD from mPlayerInfo, so call it after any replacement of that info. Gold uses
	/// currency format with no decimals. Level 4 shows 5 as the next level. Weapon buttons are
	/// reset and updated before the mods are reapplied.
	/// </summary>
	public void ApplyPlayerAndSceneInfo()
	{
		PlayerHUD3D.SetLivesText();

		PlayerHUD3D.SetKillsText();

		PlayerHUD3D.SetScoreText();
		
		PlayerHUD3D.mSelf.m_Gold.text = mPlayerInfo.m_Gold.ToString("C0");
		
		PlayerExperienceMeter3D.mSelf.m_NextLevelValue.text = (mPlayerInfo.m_Level + 1).ToString();
		
		PlayerExperienceMeter3D.mSelf.Initialize();
		
		WeaponButton.ResetAll();

		for (int index = 0; index < (int)WeaponButton.WeaponType.LENGTH; index++)
			WeaponButton.UpdateWeapon((WeaponButton.WeaponType)index);
		
		UpdateWeaponMods();
	}

	/// <summary>
	/// Calls ResetAll on every cached manager and on the boss manager, then clears both boss flags.
	/// </summary>
	private void ResetAllsprites()
	{
		if (m_ProjectileManagers != null)
		for (int i = 0; i < m_ProjectileManagers.Length; i++)
			m_ProjectileManagers[i].ResetAll();

		if (m_EnemyManagers != null)
		for (int i = 0; i < m_EnemyManagers.Length; i++)
			m_EnemyManagers[i].ResetAll();

		if (m_PatternSpawnManagers != null)
		for (int i = 0; i < m_PatternSpawnManagers.Length; i++)
			m_PatternSpawnManagers[i].ResetAll();

		if ( m_AsteroidSpawnManagers != null )
		for (int i = 0; i < m_AsteroidSpawnManagers.Length; i++)
			m_AsteroidSpawnManagers[i].ResetAll();
		
		if (MissionSpawnManager.mSelf != null && MissionSpawnManager.mSelf.m_BossManager != null)
			MissionSpawnManager.mSelf.m_BossManager.ResetAll();
		
		m_AllBossesKilled = false;
		m_AllBossesDying = false;
	}

	/// <summary>
	/// Returns backgrounds, planets and background sprites to their starting state for a fresh
	/// restart, unlike the checkpoint variant, which restores saved positions.
	/// </summary>
	private void ResetBackgroundObjects()
	{
		if (m_Backgrounds != null)
		for (int i = 0; i < m_Backgrounds.Length; i++)
			m_Backgrounds[i].ResetPosition();
			
		if (m_Planets != null)
		for (int i = 0; i < m_Planets.Length; i++)
			m_Planets[i].ResetPlanet();
			
		if ( m_BackgroundSpriteManagers != null )
		for (int i = 0; i < m_BackgroundSpriteManagers.Length; i++)
			m_BackgroundSpriteManagers[i].ResetAll();
	}

	/// <summary>
	/// Cumulative stats are saved from the outgoing player info before StartLevel loads new info.
	/// Without a backup, sprites and backgrounds are reset and the ship is spawned here afterwards.
	/// </summary>
	public void ReStartLevel ()
	{
		m_GameState = GameState.Initializing;

		m_AllBossesKilled = false;
		m_AllBossesDying = false;
		
		m_EndMissionStarted = 0.0f;
		
		// Need to make sure this is initialized because the call to Initialize()
		// further down in the function doesn't complete unless user presses continue.
		
		MissionSpawnManager.mSelf.Initialize();
		
		AddIns.ResetToMission();
		
		mPlayerInfo.SaveCumulativeStats();
		
		StartLevel();

		// A backup loaded inside StartLevel has already reset the sprites, placed the backgrounds
		// and spawned the ship.
		if (m_BackupLoaded)
			return;

		ResetAllsprites();
		
		ResetBackgroundObjects();
		
		if (PlayerShip.mSelf != null)
			PlayerShip.mSelf.m_SpriteBase.Spawn();
	}

	/// <summary>
	/// Restores by index. Each background takes one saved array of panel positions, and each planet
	/// takes a position and rotation and is then made visible. The checkpoint must have been built
	/// from these same arrays in the same order.
	/// </summary>
	private void ResetBackgroundObjectsFromCheckpoint(CheckPoint checkPointToLoad)
	{
		if (m_Backgrounds != null)
			for (int backgroundIndex = 0; backgroundIndex < m_Backgrounds.Length; backgroundIndex++)
				for (int panelIndex = 0; panelIndex < m_Backgrounds[backgroundIndex].m_Panels.Length; panelIndex++)
					m_Backgrounds[backgroundIndex].m_Panels[panelIndex].position = 
						((Vector3[])checkPointToLoad.m_BackgroundPositions[backgroundIndex])[panelIndex];

		if (m_Planets != null)
			for (int index = 0; index < m_Planets.Length; index++)
			{
				m_Planets[index].transform.position = checkPointToLoad.m_PlanetPositions[index];
				
				m_Planets[index].transform.localRotation = checkPointToLoad.m_PlanetRotations[index];

				m_Planets[index].ToggleVisibilty(true);
			}
	}

	/// <summary>
	/// Saves stats, fades out toward the MissionMap scene, switches back to the intro music, and
	/// clears the pause flag and the static sprite state.
	/// </summary>
	public static void ExitMission (bool missionComplete)
	{
		mPlayerInfo.SaveCumulativeStats();
			
		AddIns.ResetToMission();

		ScreenFade.mSelf.StartFadeOut("MissionMap", 1f, 10f);

		MusicController.StartFadeIn(MusicController.Clip.IntroSong, 0.1f);

		if (TutorialMessage.mSelf != null)
			TutorialMessage.mSelf.Hide();

		PauseButton.mGamePaused = false;

		SpriteBase.ResetStatic();
	}

	/// <summary>
	/// Restores the most recent checkpoint, so at least one must exist. The challenge reset and
	/// stats save act on the current info before the checkpoint's copies replace it. The HUD is
	/// refreshed before sprites and backgrounds are reset and the ship respawns. Health is written
	/// after Spawn, and the meter is then updated to show it.
	/// </summary>
	public void LoadCheckpoint()
	{
		CheckPoint checkpointToLoad = m_CheckPoints[m_CheckPoints.Count - 1];
		
		MissionSpawnManager.mSelf.ResetFlags();
		
		InitMissionChallenge();
		
		mPlayerInfo.SaveCumulativeStats();

		checkpointToLoad.m_PlayerInfo.CopyTo(ref mPlayerInfo);
		
		checkpointToLoad.m_SceneInfo.CopyTo(ref mSceneInfo);

		AddIns.ResetToCheckpoint();

		ApplyPlayerAndSceneInfo();

		ResetAllsprites();

		ResetBackgroundObjectsFromCheckpoint(checkpointToLoad);
		
		m_GameState = GameState.Initializing;
		
		if (PlayerShip.mSelf != null)
			PlayerShip.mSelf.m_SpriteBase.Spawn();

		PlayerShip.mSelf.m_SpriteBase.m_Health = checkpointToLoad.m_PlayerHealth;
		PlayerHealthMeter3D.mSelf.UpdateBlocks();
	
		// The first argument is the scene time at which the shield would have started to have the
		// saved time left. For example, with a timeout of 10, 4 remaining and scene time 50, it is
		// 50 - (10 - 4) = 44.
		if (checkpointToLoad.m_ShieldTimeRemaining > 0f)
		{
			PlayerShip.mSelf.EnableShield(mSceneInfo.m_Time - 
				(PlayerShip.mSelf.ShieldTotalTimeout - checkpointToLoad.m_ShieldTimeRemaining),
				checkpointToLoad.m_ActiveShieldType);
		}
	}
	
	/// <summary>
	/// Follows the same restore order as LoadCheckpoint, but reads a stored backup into a new
	/// CheckPoint built from the cached planets and backgrounds. When no backup loads, it returns
	/// false without changing any state here.
	/// </summary>
	public bool LoadBackup()
	{
		CheckPoint checkpointToLoad = new CheckPoint(m_Planets, m_Backgrounds);
		
		if ( checkpointToLoad.LoadBackup() )
		{
			MissionSpawnManager.mSelf.ResetFlags();
		
			InitMissionChallenge();
		
			mPlayerInfo.SaveCumulativeStats();

			checkpointToLoad.m_PlayerInfo.CopyTo(ref mPlayerInfo);
		
			checkpointToLoad.m_SceneInfo.CopyTo(ref mSceneInfo);

			AddIns.ResetToCheckpoint();

			ApplyPlayerAndSceneInfo();

			ResetAllsprites();

			ResetBackgroundObjectsFromCheckpoint(checkpointToLoad);
		
			m_GameState = GameState.Initializing;
		
			if (PlayerShip.mSelf != null)
				PlayerShip.mSelf.m_SpriteBase.Spawn();

			PlayerShip.mSelf.m_SpriteBase.m_Health = checkpointToLoad.m_PlayerHealth;
			PlayerHealthMeter3D.mSelf.UpdateBlocks();
		
			if (checkpointToLoad.m_ShieldTimeRemaining > 0f)
			{
				PlayerShip.mSelf.EnableShield(mSceneInfo.m_Time - 
					(PlayerShip.mSelf.ShieldTotalTimeout - checkpointToLoad.m_ShieldTimeRemaining),
					checkpointToLoad.m_ActiveShieldType);
			}
			
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Total playtime and the leaderboard time stat count on every frame, even while paused.
	/// </summary>
	private void Update()
	{
		mPlayerInfo.m_TotalPlaytime += UnityEngine.Time.deltaTime;
		LeaderBoardStats.IncrementValue(LeaderBoardStats.StatType.timePlayedInSeconds, UnityEngine.Time.deltaTime);
		
		if (!PauseButton.mGamePaused)
			UpdateInvokes();

		if (m_IsTutorialLevel || m_IsPrototypeLevel)
		{
			float deltaTime = UnityEngine.Time.deltaTime;
			mSceneInfo.m_Time += deltaTime;
			mSceneInfo.m_MissionPlayTime_InSeconds += deltaTime;
		}
		else if (!PauseButton.mGamePaused &&
			m_GameState == GameState.Playing)
		{
			float deltaTime = UnityEngine.Time.deltaTime;
			mSceneInfo.m_Time += deltaTime;
			
			if (!m_AllBossesDying)
				mSceneInfo.m_MissionPlayTime_InSeconds += deltaTime;

			// On the first Playing frame, boss and sequence missions queue their challenge.
			switch (m_MissionChallengeState)
			{
				case MissionChallengeState.NotStarted:

					switch (MissionSpawnManager.mCurrentMissionType)
					{
						case MissionSpawnManager.MissionType.BossBattle:
							m_CheckPointCount = 0;
							
							QueueMissionChallenge();
							
							break;
						case MissionSpawnManager.MissionType.Sequence:
							m_CheckPointCount = 0;
							
							QueueMissionChallenge();
							
							break;
						// Henchmen missions spawn waves until the spawn manager triggers a
						// checkpoint. Once the ship is alive and no enemy sprites are in use, a
						// checkpoint is saved. After m_CheckPointCount checkpoints, the mission
						// ends 2 scene seconds after the field is clear.
						case MissionSpawnManager.MissionType.HenchmenBattle:
							
							// If the mission spawn manager says we have finished spawning, but there
							// are still active sprites, we need to take care of those sprites first
							// by continually checking for them below, and then saving the checkpoint.
							
							if (MissionSpawnManager.mSelf.m_CheckpointTriggered)
							{
								// If the number of max checkpoints hasn't been reached yet, then we try to save.
								if (m_CheckPoints.Count < m_CheckPointCount)
								{
									if (PlayerShip.mSelf.m_IsAlive &&
										SpriteBase.CountUnavailableForLayer("Enemy", false) <= 0)
									{
										MissionSpawnManager.mSelf.ResetFlags();
										
										SaveCheckpoint();
									}
								}
								// When max checkpoints is reached, end the mission...
								else
								{
									if (PlayerShip.mSelf.m_IsAlive &&
										SpriteBase.CountUnavailableForLayer("Enemy", false) <= 0)
									{
										if (m_EndMissionStarted == 0.0f)
										{
											m_EndMissionStarted = mSceneInfo.m_Time;
										}
										else if (m_EndMissionStarted + 2.0f < mSceneInfo.m_Time)
										{											
											EndMissionChallenge();
										}
									}
							}
							}
							else if (MissionSpawnManager.mSelf != null)
							{
								MissionSpawnManager.mSelf.UpdateSpawn();
							}
							
							break;
					}

					break;

				// Only sequence missions keep spawning after their challenge starts.
				case MissionChallengeState.Started:

					switch (MissionSpawnManager.mCurrentMissionType)
					{
						case MissionSpawnManager.MissionType.BossBattle:
							break;
						case MissionSpawnManager.MissionType.Sequence:
							if (MissionSpawnManager.mSelf != null)
								MissionSpawnManager.mSelf.UpdateSpawn();
							break;
						case MissionSpawnManager.MissionType.HenchmenBattle:
							break;
					}
					
					break;

				// Queued and Completed both reach this branch, and CheckMissionSequence acts only
				// on Completed.
				default:

					CheckMissionSequence();
					
					break;
			}
		}
	}
	
	/// <summary>
	/// Boss and sequence missions start the challenge 3 scene seconds later. Henchmen missions
	/// complete it at once, so Update goes straight to the completion checks.
	/// </summary>
	private void QueueMissionChallenge()
	{
		m_MissionChallengeState = LevelManager.MissionChallengeState.Queued;

		//for Henchmen and Tutorial, we can't just trigger the boss if the player
		//had lost all of their lives
		switch (MissionSpawnManager.mCurrentMissionType)
		{
			case MissionSpawnManager.MissionType.BossBattle:
				break;
			case MissionSpawnManager.MissionType.Sequence:
				break;
			case MissionSpawnManager.MissionType.HenchmenBattle:
			{
				EndMissionChallenge();
				return;
			}
		}
		
		AddInvoke("StartMissionChallenge", this, 3f);
	}
	
	public bool IsMissionComplete
	{
		// True once the final checkpoint of a henchmen run has been saved.
		get { return MissionSpawnManager.mSelf.m_CheckpointTriggered && m_CheckPoints.Count == m_CheckPointCount; }
	}
	
	/// <summary>
	/// Captures the current player info, scene info, planets, backgrounds and ship.
	/// </summary>
	public CheckPoint CreateCheckpoint()
	{
		AddIns.CheckpointReached();
		return new CheckPoint(mPlayerInfo, mSceneInfo, m_Planets, m_Backgrounds, PlayerShip.mSelf);
	}
	
	public void SaveCheckpoint()
	{
		m_CheckPoints.Add(CreateCheckpoint());
		
		ScrollingText scrollingText;

		if (ScrollingTextManager.GetAvailableScrollingText(out scrollingText))
		{
			scrollingText.ShowScrolling(
				"CHECKPOINT REACHED",
				new Vector3(),
				new Vector2(0.0f, 0.0f),
				1.5f, ScrollingTextManager.MaterialColor.Red);
		}
	}

	#region Inits, Starts, Ends
	
	/// <summary>
	/// Repeated calls are ignored once Over is set. The screen appears through Unity's Invoke,
	/// which uses game time rather than the scene clock.
	/// </summary>
	public void HandleGameOver()
	{
		if (mSelf.m_GameState == GameState.Over)
			return;

		m_GameState = GameState.Over;

		Invoke("ShowGameOver", 0.5f);
	}
	
	private void ShowGameOver()
	{
		GameOverBG.mSelf.Show();
	}
	
	/// <summary>
	/// Disables whichever driver the level uses: the final sequence manager if present, otherwise
	/// the boss manager.
	/// </summary>
	public void InitMissionChallenge()
	{
		m_MissionChallengeState = MissionChallengeState.NotStarted;
					
		if (EnvironmentList.mSelf.m_FinalSequenceManager != null)
			EnvironmentList.mSelf.m_FinalSequenceManager.enabled = false;
		else if (MissionSpawnManager.mSelf != null && MissionSpawnManager.mSelf.m_BossManager != null)
			MissionSpawnManager.mSelf.m_BossManager.enabled = false;
	}
	
	/// <summary>
	/// Called by name from the invoke queue. With a boss manager, the boss is spawned and the
	/// challenge is marked Completed 0.1 scene seconds later, after which completion waits for
	/// m_AllBossesKilled.
	/// </summary>
	public void StartMissionChallenge()
	{	
		m_MissionChallengeState = MissionChallengeState.Started;
		
		if (EnvironmentList.mSelf.m_FinalSequenceManager != null)
		{
			EnvironmentList.mSelf.m_FinalSequenceManager.enabled = true;
			EnvironmentList.mSelf.m_FinalSequenceManager.ResetAll();
		}
		else if (MissionSpawnManager.mSelf != null && MissionSpawnManager.mSelf.m_BossManager != null)
		{
			MissionSpawnManager.mSelf.m_BossManager.enabled = true;
			MissionSpawnManager.mSelf.m_BossManager.ResetAll();
			MissionSpawnManager.mSelf.m_BossManager.ManualSpawn();
			
			AddInvoke("EndMissionChallenge", this, 0.1f);
		}
	}
	
	private void m_FinalSequenceManager_OnPatternComplete()
	{
		EndMissionChallenge();
	}
	
	/// <summary>
	/// Also clears the henchmen end timer so the next run starts from 0.
	/// </summary>
	public void EndMissionChallenge()
	{	
		if (EnvironmentList.mSelf.m_FinalSequenceManager != null)
			EnvironmentList.mSelf.m_FinalSequenceManager.enabled = false;
		else if (MissionSpawnManager.mSelf != null && MissionSpawnManager.mSelf.m_BossManager != null)
			MissionSpawnManager.mSelf.m_BossManager.enabled = false;
		
		m_MissionChallengeState = MissionChallengeState.Completed;
		
		m_EndMissionStarted = 0.0f;
	}
	
	/// <summary>
	/// Waits until no pickups are in use. A sequence mission also waits for the final manager's
	/// projectiles. A boss battle schedules completion once, 0.5 seconds after every boss is
	/// killed, and any other type completes at once.
	/// </summary>
	public void CheckMissionSequence()
	{
		if (m_MissionChallengeState == MissionChallengeState.Completed &&
			CountActiveSpritesForLayer("Pickup") == 0)
		{
				switch (MissionSpawnManager.mCurrentMissionType)
				{
					case MissionSpawnManager.MissionType.Sequence:
						if (EnvironmentList.mSelf.m_FinalSequenceManager != null &&
							EnvironmentList.mSelf.m_FinalSequenceManager.AreAllProjectilesAvailable())
						{
							HandleMissionComplete();
						}
						break;
					case MissionSpawnManager.MissionType.BossBattle:
						if (m_AllBossesKilled &&
							!InvokeExists("HandleMissionComplete", this))
						{
							AddInvoke("HandleMissionComplete", this, 0.5f);
						}
						break;
					default:
						HandleMissionComplete();
						break;
				}
		}
	}

	/// <summary>
	/// Counts sprites that are not available, meaning in use, on the given layer. The result is 0
	/// when there is no sprite array.
	/// </summary>
	public int CountActiveSpritesForLayer(string layer)
	{
		int count = 0;

		if (SpriteBase.mAllSprites != null)
		for (int i = 0; i < SpriteBase.mAllSprites.Length; i++)
			if (!SpriteBase.mAllSprites[i].m_Available && SpriteBase.mAllSprites[i].m_LayerName == layer)
				count++;

		return count;
	}
	
	public int CountDetonatingSpritesForLayer(string layer)
	{
		int count = 0;
		
		for (int i = 0; i < SpriteBase.mAllSprites.Length; i++)
			if (!SpriteBase.mAllSprites[i].m_Detonating && SpriteBase.mAllSprites[i].m_LayerName == layer)
				count++;
		
		return count;
	}
	
	/// <summary>
	/// Setting Over stops the mission branch of Update, so this runs once. The highest mission
	/// completed is only ever raised.
	/// </summary>
	public void HandleMissionComplete()
	{
		MusicController.Play(MusicController.Clip.MissionComplete, false);

		m_GameState = GameState.Over;

		if (mPlayerInfo.m_HighestMissionCompleted < (int)MissionSpawnManager.mCurrentMission)
			mPlayerInfo.m_HighestMissionCompleted = (int)MissionSpawnManager.mCurrentMission;
		
		++mPlayerInfo.m_TotalMissionsCompleted;
		
		LeaderBoardStats.IncrementValue(LeaderBoardStats.StatType.missionCompletions, 1.0f);

		MissionSummary.mSelf.Show();
	}
	
	#endregion
}
