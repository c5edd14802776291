using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The mission data and the enemy parts a mission's end rests on: every mission's spawn list can
/// run its kind of mission to the end, a killed boss ends the boss battle, and an enemy weapon
/// keeps to its volleys.
/// </summary>
public class MissionDataTests : IDisposable
{
	const float Frame = 1f / 60f;
	readonly string m_Dir;

	public MissionDataTests()
	{
		m_Dir = Path.Combine(Path.GetTempPath(), "mission-data-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_Dir);
		Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", m_Dir);
		Engine.Reset();
		SpriteBase.ResetStatic();
		PauseButton.mGamePaused = false;
	}

	public void Dispose()
	{
		Engine.Reset();
		SpriteBase.ResetStatic();
		Directory.Delete(m_Dir, true);
	}

	static GameObject Inactive(string name, string layer, Transform parent)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		g.layer = LayerMask.NameToLayer(layer);
		g.transform.parent = parent;
		return g;
	}

	static void Step(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Engine.Step(Frame);
		}
	}

	static ProjectileManager Pool(Transform parent, GameObject prefab)
	{
		GameObject g = Inactive("Pool", "Default", parent);
		g.SetActive(true);
		ProjectileManager pool = g.AddComponent<ProjectileManager>();
		pool.m_ProjectilePrefab = prefab.GetComponent<Projectile>();
		pool.m_TotalWeapons = 3;
		pool.m_ManageSpawnType = ProjectileManager.ManageSpawnType.Manual;
		return pool;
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
			// A ship group trigger holds the spawn list for good (MissionSpawnManager.UpdateSpawn).
			Assert.DoesNotContain(triggers, t => t.m_TriggerType == MissionSpawnManager.TriggerType.ShipGroup);
			Assert.True(MissionSpawnManager.GetMinimumMissionDuration(mission) > 0f, mission.ToString());
			Assert.True(MissionSpawnManager.GetTotalEnemies(mission) > 0, mission.ToString());
		}
	}

	[Fact]
	public void AKilledBossEndsTheBossBattle()
	{
		MissionSpawnManager.mCurrentMission = MissionMap.Missions.Mission6;

		GameObject boss = Inactive("Boss", "EnemyBoss", null);
		boss.AddComponent<SphereCollider>().isTrigger = true;
		boss.AddComponent<SpriteBase>().m_MaxHealth = 100;
		boss.AddComponent<EnemyBossShip>();
		// A gun mounted on the boss, on the boss layer too.
		GameObject gun = Inactive("Gun", "EnemyBoss", boss.transform);
		gun.SetActive(true);
		gun.transform.localPosition = new Vector3(0.5f, 0f, 0f);
		gun.AddComponent<SphereCollider>().isTrigger = true;
		gun.AddComponent<SpriteBase>();
		gun.AddComponent<EnemyShip>();
		Resources.Register("Bosses/Boss1", boss);
		GameObject bossManager = Inactive("BossManager", "Default", null);
		BossManager manager = bossManager.AddComponent<BossManager>();
		manager.m_EnemyBossShipPrefab = boss.GetComponent<EnemyBossShip>();
		manager.m_TotalEnemies = 1;
		Resources.Register("BossManagers/PF_BossManager1", bossManager);

		GameObject camera = new GameObject("Camera");
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>().orthographic = true;
		camera.AddComponent<CameraHelper>();
		new GameObject("Environment").AddComponent<EnvironmentList>();
		GameObject level = Inactive("Level", "Default", null);
		level.AddComponent<LevelManager>().m_IsPrototypeLevel = true;
		level.AddComponent<MissionSpawnManager>();
		level.SetActive(true);
		Step(1);

		// The boss drops its loot through the pickup manager; pickups look for the player ship.
		GameObject pickup = Inactive("Crate", "Pickup", null);
		pickup.AddComponent<SphereCollider>().isTrigger = true;
		pickup.AddComponent<SpriteBase>();
		pickup.AddComponent<Projectile>();
		pickup.AddComponent<Pickup>();
		Resources.Register("Pickups/Crate", pickup);
		GameObject pickups = Inactive("Pickups", "Default", null);
		PickupManager pickupManager = pickups.AddComponent<PickupManager>();
		pickupManager.m_EnhancerPickups = Pool(pickups.transform, pickup);
		pickupManager.m_GoldBarPickups = Pool(pickups.transform, pickup);
		pickups.SetActive(true);
		GameObject player = Inactive("Player", "Player", null);
		player.AddComponent<SpriteBase>();
		player.AddComponent<PlayerShip>();
		player.SetActive(true);
		Step(1);

		LevelManager.mSelf.StartMissionChallenge();
		Step(10);
		EnemyBossShip bossShip = MissionSpawnManager.mSelf.m_BossManager.m_EnemyBossShips[0];
		Assert.Equal(LevelManager.MissionChallengeState.Completed, LevelManager.mSelf.m_MissionChallengeState);
		Assert.True(bossShip.gameObject.activeSelf);
		Assert.False(bossShip.m_EnemyShipChildren[0].m_SpriteBase.m_Available);

		Assert.True(bossShip.m_SpriteBase.ApplyDamage(1000));
		bossShip.m_SpriteBase.Detonate();
		Step(1);
		Assert.True(LevelManager.mSelf.m_AllBossesDying);
		Assert.False(LevelManager.mSelf.m_AllBossesKilled);

		Step(60);
		Assert.True(bossShip.m_SpriteBase.m_Available);
		Assert.True(bossShip.m_EnemyShipChildren[0].m_SpriteBase.m_Available);
		Assert.True(LevelManager.mSelf.m_AllBossesKilled);
		Assert.True(LevelManager.mSelf.CountActiveSpritesForLayer("Pickup") > 0);

		// The mission ends once the loot is collected or gone.
		Step(600);
		Assert.Equal(0, LevelManager.mSelf.CountActiveSpritesForLayer("Pickup"));
		LevelManager.mSelf.CheckMissionSequence();
		Assert.True(LevelManager.mSelf.InvokeExists("HandleMissionComplete", LevelManager.mSelf));
	}

	[Fact]
	public void AnEnemyWeaponFiresOneVolleyPerDelayAndStopsWithItsShip()
	{
		LevelManager.mSceneInfo = new SceneInfo();

		GameObject shot = Inactive("Shot", "EnemyWeapon", null);
		shot.AddComponent<SphereCollider>().isTrigger = true;
		shot.AddComponent<SpriteBase>();
		shot.AddComponent<Projectile>();
		Resources.Register("Shots/EnemyShot", shot);

		GameObject ship = Inactive("Enemy", "Enemy", null);
		ship.AddComponent<SpriteBase>();
		ship.AddComponent<EnemyShip>();
		EnemyPrimaryWeaponController weapon = ship.AddComponent<EnemyPrimaryWeaponController>();
		weapon.m_FireAutomatically = false;
		weapon.m_ShotsPerVolley = 3;
		weapon.m_ShotGap = 0.1f;
		weapon.m_FireDelay = 2f;
		// Shots that stay where they are fired stay counted.
		weapon.m_ProjectileSpeed = 0f;
		GameObject gun = Inactive("Gun", "Enemy", ship.transform);
		ProjectileManager projectiles = gun.AddComponent<ProjectileManager>();
		projectiles.m_ProjectilePrefab = shot.GetComponent<Projectile>();
		projectiles.m_TotalWeapons = 10;
		gun.SetActive(true);
		ship.SetActive(true);
		EnemyShip enemy = ship.GetComponent<EnemyShip>();
		enemy.Spawn(new Vector3(3f, 0f, 0f));
		Step(1);

		// Called every frame, as EnemyOrbit does while it circles the player.
		float delay = EnemyShip.OffsetWeaponDelaysforDifficulty(2f);
		enemy.FirePrimaryWeapons();
		Assert.Equal(1, 10 - projectiles.CountProjectilesAvailable());
		Assert.Equal(2, weapon.InvokedShotsPending);
		for (float time = Frame; time < delay - Frame; time += Frame)
		{
			Step(1);
			LevelManager.mSceneInfo.m_Time = time;
			enemy.FirePrimaryWeapons();
		}
		Assert.Equal(3, 10 - projectiles.CountProjectilesAvailable());
		Assert.Equal(0, weapon.InvokedShotsPending);

		// The next volley starts; its queued shots die with the ship.
		LevelManager.mSceneInfo.m_Time = delay;
		enemy.FirePrimaryWeapons();
		Assert.Equal(4, 10 - projectiles.CountProjectilesAvailable());
		enemy.m_SpriteBase.Kill();
		Step(30);
		Assert.Equal(0, weapon.InvokedShotsPending);
		Assert.Equal(4, 10 - projectiles.CountProjectilesAvailable());
	}
}
