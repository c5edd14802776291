using System;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;
using SpaceCommando.Framework;

/// <summary>
/// The rules a mission rests on, in the start's mission scene as a prototype level (nothing spawns)
/// driven frame by frame: hits and kills, the shield, lives and game over, star ratings, the
/// mission data, enemy weapons, groups and lasers, the gunner, the screen's bounds, level-ups, the
/// armor meter, the background and the music.
/// </summary>
public class MissionRulesTests : IDisposable
{
	const float Frame = 1f / 60f;
	readonly string m_Dir;
	
	public MissionRulesTests()
	{
		m_Dir = TestScene.Open();
		// Made a designer's prototype level before it starts: nothing spawns, no briefing shows.
		MissionScene.Open(MissionMap.Missions.Mission1, SaveSlots.Difficulty.Easy);
		LevelManager.mSelf.m_IsPrototypeLevel = true;
		
		// What the mission's start would do: the ship launches and play begins.
		PlayerShip.mSelf.m_SpriteBase.Spawn();
		LevelManager.mSelf.m_GameState = LevelManager.GameState.Playing;
		Step(1);
	}
	
	public void Dispose()
	{
		TestScene.Close(m_Dir);
		SpriteBase.ResetStatic();
	}
	
	static GameObject Inactive(string name, string layer, Transform parent)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		g.layer = LayerMask.NameToLayer(layer);
		g.transform.parent = parent;
		return g;
	}
	
	/// <summary>
	/// A pooled sprite on the given layer, spawned at the position with its trigger collider on.
	/// </summary>
	static SpriteBase Sprite(string layer, Vector3 position, int health, int damage, int points, bool projectile)
	{
		GameObject g = Inactive(layer, layer, null);
		g.transform.position = position;
		g.AddComponent<SphereCollider>().isTrigger = true;
		SpriteBase sprite = g.AddComponent<SpriteBase>();
		sprite.m_MaxHealth = health;
		sprite.m_Damage = damage;
		sprite.m_Points = points;
		if(projectile)
		{
			g.AddComponent<Projectile>();
		}
		g.SetActive(true);
		sprite.Spawn();
		return sprite;
	}
	
	static void Step(int frames)
	{
		for(int i = 0; i < frames; i++)
		{
			Engine.Step(Frame);
		}
	}
	
	[Fact]
	public void PlayerFireKillsAnEnemyOnceAndScoresItOnce()
	{
		SpriteBase enemy = Sprite("Enemy", new Vector3(4f, 0f, 0f), 30, 10, 50, false);
		Sprite("PlayerWeapon", new Vector3(4f, 0.1f, 0f), 1, 20, 0, true);
		Sprite("PlayerWeapon", new Vector3(4f, -0.1f, 0f), 1, 20, 0, true);
		SpriteBase late = Sprite("PlayerWeapon", new Vector3(4f, 0f, 0f), 1, 20, 0, true);
		Step(1);
		
		Assert.True(enemy.m_Detonating);
		Assert.Equal(50, LevelManager.mSceneInfo.m_Score);
		Assert.Equal(1, LevelManager.mSceneInfo.m_EnemiesKilled);
		Assert.Equal("50", PlayerHUD3D.mSelf.m_ScoreValue.text);
		Assert.False(late.m_Detonating);
		
		Step(60);
		Assert.True(enemy.m_Available);
		Assert.False(enemy.gameObject.activeSelf);
		Assert.Equal(50, LevelManager.mSceneInfo.m_Score);
	}
	
	[Fact]
	public void KilledEnemiesDropPickupsButNeverTheLastBossesGoldShield()
	{
		UnityEngine.Random.seed = 3;
		SpriteBase enemy = Sprite("Enemy", new Vector3(4f, 0f, 0f), 30, 10, 5, false);
		for (int i = 0; i < 100; i++)
		{
			enemy.ApplyPoints();
		}
		
		Assert.True(LevelManager.mSceneInfo.m_PickupsSpawned > 0);
		Assert.True(PickupManager.mSelf.m_GoldShieldPickups.AreAllProjectilesAvailable());
	}
	
	[Fact]
	public void TheShieldTakesEnemyFireUntilItRunsOut()
	{
		PlayerShip ship = PlayerShip.mSelf;
		int health = ship.m_SpriteBase.m_Health;
		ship.EnableShield(LevelManager.mSceneInfo.m_Time, ForceField.ShieldType.Armor);
		
		SpriteBase shot = Sprite("EnemyWeapon", ship.m_Transform.position, 1, 25, 0, true);
		Step(1);
		Assert.True(shot.m_Detonating);
		Assert.Equal(health, ship.m_SpriteBase.m_Health);
		Assert.Equal(0f, LevelManager.mSceneInfo.m_MissionTotalDamage);
		
		Step((int)((ship.ShieldTotalTimeout + 1.5f) / Frame));
		Assert.False(ship.m_Shield.gameObject.activeSelf);
		Sprite("EnemyWeapon", ship.m_Transform.position, 1, 25, 0, true);
		Step(1);
		Assert.Equal(health - 25, ship.m_SpriteBase.m_Health);
		Assert.Equal(25f, LevelManager.mSceneInfo.m_MissionTotalDamage);
	}
	
	[Fact]
	public void LosingTheLastLifeEndsTheMissionInGameOver()
	{
		PlayerShip ship = PlayerShip.mSelf;
		LevelManager.mPlayerInfo.m_Lives = 2;
		
		Sprite("EnemyWeapon", ship.m_Transform.position, 1, 1000, 0, true);
		Step(1);
		Assert.False(ship.m_IsAlive);
		Assert.Equal(1, LevelManager.mPlayerInfo.m_Lives);
		Assert.Equal(LevelManager.GameState.Playing, LevelManager.mSelf.m_GameState);
		
		Step(150);
		Assert.True(ship.m_IsAlive);
		Assert.Equal(ship.m_SpriteBase.m_MaxHealth, ship.m_SpriteBase.m_Health);
		
		Sprite("EnemyWeapon", ship.m_Transform.position, 1, 1000, 0, true);
		Step(1);
		Assert.Equal(0, LevelManager.mPlayerInfo.m_Lives);
		Assert.Equal(LevelManager.GameState.Over, LevelManager.mSelf.m_GameState);
		Assert.True(LevelManager.mSelf.IsInvoking("ShowGameOver"));
		
		// The game-over screen comes up; the ship stays lost.
		Step(300);
		Assert.True(GameOverBG.mSelf.gameObject.activeSelf);
		Assert.False(ship.m_IsAlive);
		Assert.True(ship.gameObject.activeSelf);
	}
	
	[Fact]
	public void StarsCountTheGoalsAMissionMet()
	{
		SceneInfo scene = LevelManager.mSceneInfo;
		scene.SetRequirements(100f, 1, 100);
		scene.m_MissionPlayTime_InSeconds = 150f;
		scene.m_EnemiesSpawned = 20;
		scene.m_EnemiesKilled = 15;
		scene.m_MissionTotalDamage = 52f;
		XmlNode node = new XmlDocument().CreateElement("Mission");
		((XmlElement)node).SetAttribute("StarsTime", "3");
		
		string value;
		string[] goals;
		int stars, existingStars;
		scene.GetMissionStatValuesForRowType(MissionMap.Missions.Mission1, MissionMapStarRow.RowType.Time, out value, out goals, out stars, out existingStars, node);
		Assert.Equal("02:30", value);
		Assert.Equal(new[] { "02:05", "02:30", "03:20" }, goals);
		Assert.Equal(2, stars);
		Assert.Equal(3, existingStars);
		
		Assert.Equal(2, scene.GetStarCountForType(MissionMapStarRow.RowType.Kills));
		scene.GetMissionStatValuesForRowType(MissionMap.Missions.Mission1, MissionMapStarRow.RowType.Health, out value, out goals, out stars, out existingStars, node);
		Assert.Equal("5 cells", value);
		Assert.Equal(1, stars);
		Assert.Equal(0, existingStars);
	}
	
	[Fact]
	public void ACheckpointKeepsTheMomentItWasTakenAndGivesItBack()
	{
		PlayerShip ship = PlayerShip.mSelf;
		LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.ShieldBoostChip] = 3;
		LevelManager.UpdateWeaponMods();
		Step(180);
		ship.EnableShield(LevelManager.mSceneInfo.m_Time - 2f, ForceField.ShieldType.Invincibility);
		ship.m_SpriteBase.m_Health = 30;
		LevelManager.mSceneInfo.IncrementScore(300);
		
		LevelManager.mSelf.SaveCheckpoint();
		CheckPoint checkPoint = LevelManager.mSelf.m_CheckPoints[0];
		LevelManager.mSceneInfo.IncrementScore(100);
		LevelManager.mPlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Nuke] = 3;
		ship.m_SpriteBase.m_Health = 10;
		
		Assert.Equal(300, checkPoint.m_SceneInfo.m_Score);
		Assert.Equal(0, checkPoint.m_PlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Nuke]);
		Assert.Equal(30, checkPoint.m_PlayerHealth);
		Assert.Equal(ForceField.ShieldType.Invincibility, checkPoint.m_ActiveShieldType);
		Assert.Equal(ship.ShieldTotalTimeout - 2f, checkPoint.m_ShieldTimeRemaining, 3);
		
		// Loaded a while later, the checkpoint leaves the shield (boost included) the time it had.
		Step(60);
		LevelManager.mSelf.LoadCheckpoint();
		Assert.Equal(300, LevelManager.mSceneInfo.m_Score);
		Assert.Equal(0, LevelManager.mPlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Nuke]);
		Assert.Equal(30, ship.m_SpriteBase.m_Health);
		Assert.Equal(checkPoint.m_ShieldTimeRemaining, ship.ShieldTotalTimeout - (LevelManager.mSceneInfo.m_Time - ship.m_ShieldStartTime), 3);
	}
	
	[Fact]
	public void EveryMissionHasASpawnListItsKindRunsToTheEnd()
	{
		foreach (MissionMap.Missions mission in Enum.GetValues(typeof(MissionMap.Missions)))
		{
			MissionSpawnManager.SpawnTrigger[] triggers = MissionSpawnManager.GetSpawnTriggersForMission(mission);
			Assert.NotEmpty(triggers);
	
			if (MissionSpawnManager.GetMissionType(mission) != MissionSpawnManager.MissionType.HenchmenBattle)
			{
				// Boss and sequence scenes build no enemy managers for a trigger to spawn from.
				Assert.All(triggers, t => Assert.Equal(MissionSpawnManager.TriggerType.Pause, t.m_TriggerType));
				continue;
			}
	
			// LevelManager saves the checkpoint at the first and ends the mission at the second;
			// waves after the last one would be dropped by the shuffle.
			Assert.Equal(2, Array.FindAll(triggers, t => t.m_EndCheckpoint).Length);
			Assert.True(triggers[triggers.Length - 1].m_EndCheckpoint, mission.ToString());
			Assert.Equal(MissionSpawnManager.TriggerType.Sequential, triggers[triggers.Length - 1].m_TriggerType);
			Assert.True(MissionSpawnManager.GetMinimumMissionDuration(mission) > 0f, mission.ToString());
			Assert.True(MissionSpawnManager.GetTotalEnemies(mission) > 0, mission.ToString());
		}
	}
	
	[Fact]
	public void AnEnemyWeaponFiresOneVolleyPerDelayAndStopsWithItsShip()
	{
		GameObject shot = Inactive("Shot", "EnemyWeapon", null);
		shot.AddComponent<SphereCollider>().isTrigger = true;
		shot.AddComponent<SpriteBase>();
		shot.AddComponent<Projectile>();
		Resources.Register("Shots/TestShot", shot);
	
		GameObject ship = Inactive("Enemy", "Enemy", null);
		ship.AddComponent<SpriteBase>();
		ship.AddComponent<EnemyShip>();
		EnemyPrimaryWeaponController weapon = ship.AddComponent<EnemyPrimaryWeaponController>();
		weapon.m_FireAutomatically = false;
		weapon.m_ShotsPerVolley = 3;
		weapon.m_ShotGap = 0.1f;
		weapon.m_FireDelay = 2f;
		GameObject gun = Inactive("Gun", "Enemy", ship.transform);
		ProjectileManager projectiles = gun.AddComponent<ProjectileManager>();
		projectiles.m_ProjectilePrefab = shot.GetComponent<Projectile>();
		projectiles.m_TotalWeapons = 10;
		// No velocity: shots stay where they are fired, and counted.
		gun.SetActive(true);
		ship.SetActive(true);
		EnemyShip enemy = ship.GetComponent<EnemyShip>();
		// Held still, so it cannot fly off the screen and back into its pool.
		enemy.Spawn(new Vector3(3f, 0f, 0f), 0f, Vector3.zero);
		Step(1);
	
		// Called every frame, as EnemyOrbit does while it circles the player.
		float start = LevelManager.mSceneInfo.m_Time;
		float delay = EnemyShip.OffsetWeaponDelaysforDifficulty(2f);
		enemy.FirePrimaryWeapons();
		Assert.Equal(1, 10 - projectiles.CountProjectilesAvailable());
		Assert.Equal(2, weapon.InvokedShotsPending);
		for (float time = Frame; time < delay - Frame; time += Frame)
		{
			Step(1);
			LevelManager.mSceneInfo.m_Time = start + time;
			enemy.FirePrimaryWeapons();
		}
		Assert.Equal(3, 10 - projectiles.CountProjectilesAvailable());
		Assert.Equal(0, weapon.InvokedShotsPending);
	
		// The next volley starts; its queued shots die with the ship.
		LevelManager.mSceneInfo.m_Time = start + delay;
		enemy.FirePrimaryWeapons();
		Assert.Equal(4, 10 - projectiles.CountProjectilesAvailable());
		enemy.m_SpriteBase.Kill();
		Step(30);
		Assert.Equal(0, weapon.InvokedShotsPending);
		Assert.Equal(4, 10 - projectiles.CountProjectilesAvailable());
	}

	[Fact]
	public void ShipsLaunchedByAGroupAsItWakesAreToldOfTheirSpawn()
	{
		GameObject group = Inactive("Group", "Enemy", null);
		GameObject ship = Inactive("Seeker", "Enemy", group.transform);
		ship.AddComponent<SpriteBase>();
		ship.AddComponent<EnemyShip>();
		EnemyPrimaryWeaponController weapon = ship.AddComponent<EnemyPrimaryWeaponController>();
		ship.AddComponent<EnemySeek>();
		ship.SetActive(true);
		EnemyShipGroup ships = group.AddComponent<EnemyShipGroup>();
	
		// Woken and launched in one frame, before the seeker's Start: it fires when aimed.
		ships.Spawn(new Vector3(5f, 0f, 0f));
		Assert.False(weapon.m_FireAutomatically);
	}
	
	[Fact]
	public void ALaserDrawsAlongItsBeamAndIsForgottenWithItsShip()
	{
		GameObject g = Inactive("Laser", "EnemyWeapon", null);
		g.transform.position = new Vector3(2f, 1f, 0f);
		g.AddComponent<AudioSource>();
		LineRenderer line = g.AddComponent<LineRenderer>();
		line.sharedMaterial = new Material((Shader)null);
		LaserBeam laser = g.AddComponent<LaserBeam>();
		laser.m_DirectionType = LaserBeam.DirectionType.Manual;
		laser.m_HitLayers = new[] { "Enemy" };
		g.SetActive(true);
		// Debris in its way, with no sprite to take the hit.
		GameObject rock = Inactive("Rock", "Enemy", null);
		rock.transform.position = new Vector3(-1f, 1f, 0f);
		rock.AddComponent<SphereCollider>();
		rock.SetActive(true);
		Step(1);
	
		laser.SetDirection(Vector3.left);
		laser.FireConstant();
		Step(1);
		Assert.Equal(new Vector3(2f - laser.m_MaxBeamDistance, 1f, 0f), line.GetPosition(1));
	
		UnityEngine.Object.Destroy(g);
		Step(1);
		Assert.DoesNotContain(laser, LaserBeam.mLaserBeams);
	}
	
	[Fact]
	public void TheGunnerTakesALiveEnemyOverANearerOneThatIsBlowingUp()
	{
		SpriteBase dying = Sprite("Enemy", new Vector3(-3f, 0f, 0f), 1000, 0, 0, false);
		SpriteBase live = Sprite("Enemy", new Vector3(4f, 2f, 0f), 1000, 0, 0, false);
		dying.m_DetonationDuration = 1f;
		Step(1);
		dying.Detonate();
	
		GameObject g = Inactive("Gunner", "Player", PlayerShip.mSelf.m_Transform);
		PlayerShipGunner gunner = g.AddComponent<PlayerShipGunner>();
		gunner.m_WeaponMount = PlayerShip.mSelf.GetComponentInChildren<WeaponMount>();
		g.SetActive(true);
		Step(3);
		Assert.Same(live, gunner.m_Target);
		Assert.True(gunner.m_WeaponMount.enabled);
	}
	
	[Fact]
	public void ClippingNarrowsTheScreenOnEverySide()
	{
		Rectangle3D screen = CameraHelper.mScreenBounds3D;
		CameraHelper.mSelf.m_Clipping = new Vector2(0.5f, 1f);
		CameraHelper.mSelf.Initialize();
		Rectangle3D clipped = CameraHelper.mScreenBounds3D;
		Assert.Equal(screen.m_Left + 0.5f, clipped.m_Left, 3);
		Assert.Equal(screen.m_Right - 0.5f, clipped.m_Right, 3);
		Assert.Equal(screen.m_Top - 1f, clipped.m_Top, 3);
		Assert.Equal(screen.m_Bottom + 1f, clipped.m_Bottom, 3);
	}
	
	[Fact]
	public void ALevelUpBlastsTheScreenAndItsCaptionHoversWithinItsDistance()
	{
		// The scene's effects have no copy of the nuke's ring: no sprite here uses it.
		ParticleEmitter effect = new GameObject("Effect").AddComponent<ParticleEmitter>();
		ParticleSpawnManager particles = TestScene.Build<ParticleSpawnManager>("Particles", null, (p, t) =>
		{
			p.m_ParticleEmitters = new ParticleEmitter[Enum.GetValues(typeof(ParticleSpawnManager.Emitters)).Length];
			for (int i = 0; i < p.m_ParticleEmitters.Length; i++)
				p.m_ParticleEmitters[i] = effect;
			p.m_HTSpriteSheetEmitters = new HTSpriteSheet[0];
		});
		// As the level does when it starts.
		particles.CreateInstances(SpriteBase.mAllSprites);
		AnimatePosition caption = PauseButton.mSelf.m_ScrollingCaption;
		caption.m_HoverSpeed = new Vector3(2f, 0f, 0f);
		caption.m_HoverDistance = 0.5f;
		// As the top border does once it is placed.
		PauseButton.mSelf.Initialize();
		Vector3 rest = caption.transform.position;
		
		SpriteBase enemy = Sprite("Enemy", new Vector3(3f, 0f, 0f), 1000, 0, 0, false);
		Step(1);
		// Every caption is showing.
		ScrollingText text;
		while (ScrollingTextManager.GetAvailableScrollingText(out text))
			text.ShowScrolling("+10", Vector3.zero, Vector2.zero, 5f, ScrollingTextManager.MaterialColor.Cyan);
		int level = LevelManager.mPlayerInfo.m_Level;
		PlayerExperienceMeter3D.IncrementLevel();
		Assert.Equal(level + 1, LevelManager.mPlayerInfo.m_Level);
		Assert.True(enemy.m_Health < 1000);
		
		// The pause button's caption tells of the new attribute point.
		float furthest = 0f;
		for (int i = 0; i < 60; i++)
		{
			Step(1);
			furthest = Mathf.Max(furthest, (caption.transform.position - rest).magnitude);
		}
		Assert.True(caption.gameObject.activeSelf);
		// Less a last step's overshoot before it turns back.
		Assert.InRange(furthest, 0.4f, 0.55f);
	}
	
	[Fact]
	public void TheArmorMeterShowsTheCapacityWhileTheArmorIsSpent()
	{
		Func<int> shown = () => PlayerArmorMeter3D.mSelf.GetComponentsInChildren<MeshRenderer>().Count(r => r.enabled);
		PlayerShip.mSelf.m_Armor = 0;
		Step(1);
		int capacity = shown();
		
		// An attribute point put into armor while none is left.
		LevelManager.mPlayerInfo.m_AdditionalArmorBlocks++;
		Step(1);
		Assert.Equal(capacity + 1, shown());
	}
	
	[Fact]
	public void AVolleyAimedDownFliesDown()
	{
		GameObject gun = Inactive("Gun", "Enemy", null);
		ProjectileManager projectiles = gun.AddComponent<ProjectileManager>();
		projectiles.m_ProjectilePrefab = ((GameObject)Resources.Load("Shots/EnemyShot")).GetComponent<Projectile>();
		projectiles.m_TotalWeapons = 1;
		projectiles.m_ManageSpawnType = ProjectileManager.ManageSpawnType.Manual;
		projectiles.m_Velocity = new Vector3(0f, -0.1f, 0f);
		gun.SetActive(true);
		
		projectiles.ManualSpawn();
		Assert.Equal(-0.1f, projectiles.m_Projectiles[0].m_SpriteBase.Direction.y, 3);
	}

	[Fact]
	public void TheBackgroundSpeedsUpInASequence()
	{
		BackgroundSprite star = TestScene.Build<BackgroundSprite>("Star", null, (b, t) => { });
		TestScene.Build<PatternSpawnManager>("Sequence", null, (p, t) =>
		{
			p.m_PatternSpawnType = PatternSpawnManager.PatternSpawnType.Manual;
			p.m_Patterns = new PatternSpawnManager.Pattern[0];
		});
		star.Launch(Vector3.zero, Vector3.zero);
		Step(30);
		// Half a second at a little over one unit a second.
		Assert.InRange(star.transform.position.x, -0.6f, -0.5f);
	}

	static MusicController Music()
	{
		GameObject g = Inactive("Music", "Default", null);
		g.AddComponent<AudioSource>();
		MusicController music = g.AddComponent<MusicController>();
		music.m_AudioClips = new AudioClip[Enum.GetValues(typeof(MusicController.Clip)).Length];
		for (int i = 0; i < music.m_AudioClips.Length; i++)
			music.m_AudioClips[i] = new AudioClip();
		g.SetActive(true);
		return music;
	}
	
	[Fact]
	public void TheMenuSongFadesOutForAMissionAndBackInFromSilenceAfterIt()
	{
		// The menu's music, kept across scenes; the mission's level fades it out as it loads.
		MusicController music = Music();
		AudioSource song = music.GetComponent<AudioSource>();
		Application.LoadLevel("Mission1");
		Step(200);
		Assert.False(song.isPlaying);
		
		LevelManager.ExitMission(false);
		Assert.Same(music.m_AudioClips[(int)MusicController.Clip.IntroSong], song.clip);
		Assert.Equal(0f, song.volume);
		Step(30);
		Assert.InRange(song.volume, 0.01f, 0.2f);
		
		// A later scene with a controller of its own leaves the song to the one kept.
		Music();
		Step(1);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<MusicController>());
		Assert.Same(music, MusicController.mSelf);
	}
}
