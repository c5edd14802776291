using System;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;
using SpaceCommando.Framework;

/// <summary>
/// The rules a mission rests on, in a small mission scene (camera, HUD, level manager, player ship)
/// driven frame by frame: hits and kills, the shield, lives and game over, star ratings.
/// </summary>
public class MissionRulesTests : IDisposable
{
	const float Frame = 1f / 60f;
	readonly string m_Dir;
	
	public MissionRulesTests()
	{
		m_Dir = TestScene.Open();
		SpriteBase.ResetStatic();
		PauseButton.mGamePaused = false;
		MissionSpawnManager.mCurrentMission = MissionMap.Missions.Mission1;
		Camera.main.gameObject.AddComponent<CameraHelper>();
		
		BuildHud();
		
		GameObject level = Inactive("Level", null);
		level.AddComponent<LevelManager>().m_IsPrototypeLevel = true;
		level.SetActive(true);
		
		GameObject ship = Inactive("Player", null);
		ship.layer = LayerMask.NameToLayer("Player");
		ship.AddComponent<SphereCollider>().isTrigger = true;
		GameObject shield = Inactive("Shield", ship.transform);
		SphereCollider shieldCollider = shield.AddComponent<SphereCollider>();
		shieldCollider.isTrigger = true;
		shieldCollider.radius = 1.5f;
		shield.AddComponent<ForceField>().m_Materials = new Material[4];
		shield.SetActive(true);
		ship.AddComponent<PlayerShip>().m_Shield = shield.transform;
		ship.SetActive(true);
		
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
	
	static GameObject Inactive(string name, Transform parent)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		g.transform.parent = parent;
		return g;
	}
	
	/// <summary>
	/// The HUD pieces a kill reaches: score and kill captions, experience bar, score popups.
	/// </summary>
	static void BuildHud()
	{
		GameObject textPrefab = new GameObject("ScrollingText");
		textPrefab.AddComponent<MeshRenderer>();
		textPrefab.AddComponent<TextMesh>();
		textPrefab.AddComponent<ScrollingText>();
		Resources.Register("ScrollingText", textPrefab);
		GameObject texts = Inactive("ScrollingTextManager", null);
		ScrollingTextManager manager = texts.AddComponent<ScrollingTextManager>();
		manager.m_ScrollingTextPrefab = textPrefab.GetComponent<ScrollingText>();
		manager.m_ColorMaterials = new Material[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) };
		texts.SetActive(true);
		
		// One atlas for the icons and the projectile sprites, each sprite with a mesh.
		string atlas = "<Atlas>";
		string[] names = Enum.GetNames(typeof(Atlas_WeaponIcons.SpriteNames));
		foreach(string name in names.Concat(Enum.GetNames(typeof(Atlas_WeaponProjectiles.SpriteNames))))
		{
			atlas += "<Sprite Name='" + name + "' Mesh='Meshes/" + name + ".asset'/>";
			Resources.Register("Meshes/" + name, new Mesh());
		}
		Resources.Register("Atlases/WeaponIcons/WeaponIcons_Data", new TextAsset(atlas + "</Atlas>"));
		GameObject buttonPrefab = new GameObject("WeaponButton");
		Material weapons = new Material((Shader)null);
		weapons.mainTexture = new Texture2D(1, 1);
		weapons.mainTexture.name = "WeaponIcons";
		buttonPrefab.AddComponent<MeshRenderer>().sharedMaterial = weapons;
		buttonPrefab.AddComponent<MeshFilter>();
		buttonPrefab.AddComponent<AtlasSprite>();
		buttonPrefab.AddComponent<WeaponButton>();
		Resources.Register("WeaponButton", buttonPrefab);
		
		GameObject hud = Inactive("HUD", null);
		PlayerHUD3D hud3D = hud.AddComponent<PlayerHUD3D>();
		hud3D.m_Gold = TestScene.Text(hud.transform);
		hud3D.m_Lives = TestScene.Text(hud.transform);
		hud3D.m_ArmorCaption = TestScene.Text(hud.transform);
		hud3D.m_ShieldCaption = TestScene.Text(hud.transform);
		hud3D.m_GunnerCaption = TestScene.Text(hud.transform);
		hud3D.m_TimeValue = TestScene.Text(hud.transform);
		hud3D.m_KillsValue = TestScene.Text(hud.transform);
		hud3D.m_ScoreValue = TestScene.Text(hud.transform);
		hud3D.m_WeaponButtonPlaceholder = TestScene.Text(hud.transform).GetComponent<MeshRenderer>();
		hud3D.m_WeaponButtonPrefab = buttonPrefab.GetComponent<WeaponButton>();
		hud3D.m_BossHealthMeterParent = Inactive("Boss", hud.transform);
		hud3D.m_BossHealthMeter = TestScene.Text(hud3D.m_BossHealthMeterParent.transform).GetComponent<MeshRenderer>();
		hud3D.m_DamageOverlay = TestScene.Text(hud.transform).GetComponent<MeshRenderer>();
		GameObject noExperience = Inactive("NoExperience", hud.transform);
		noExperience.AddComponent<MeshRenderer>();
		hud3D.m_NoExperienceSymbol = noExperience.AddComponent<AnimateVisibility>();
		hud3D.m_BuyAdvRanksButton = Inactive("BuyRanks", hud.transform).AddComponent<Clickable3DObject>();
		PlayerExperienceMeter3D experience = hud.AddComponent<PlayerExperienceMeter3D>();
		experience.m_MeshFG = TestScene.Text(hud.transform).GetComponent<MeshRenderer>();
		experience.m_NextLevelValue = TestScene.Text(hud.transform);
		noExperience.SetActive(true);
		hud3D.m_BuyAdvRanksButton.gameObject.SetActive(true);
		hud.SetActive(true);
	}
	
	/// <summary>
	/// A pooled sprite on the given layer, spawned at the position with its trigger collider on.
	/// </summary>
	static SpriteBase Sprite(string layer, Vector3 position, int health, int damage, int points, bool projectile)
	{
		GameObject g = Inactive(layer, null);
		g.layer = LayerMask.NameToLayer(layer);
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
		
		// No game-over screen in this scene; the ship must stay lost.
		LevelManager.mSelf.CancelInvoke("ShowGameOver");
		Step(300);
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
	public void ACheckpointKeepsTheMomentItWasTaken()
	{
		PlayerShip ship = PlayerShip.mSelf;
		Step(180);
		ship.EnableShield(LevelManager.mSceneInfo.m_Time - 2f, ForceField.ShieldType.Invincibility);
		ship.m_SpriteBase.m_Health = 30;
		LevelManager.mSceneInfo.IncrementScore(300);
		
		CheckPoint checkPoint = LevelManager.mSelf.CreateCheckpoint();
		LevelManager.mSceneInfo.IncrementScore(100);
		LevelManager.mPlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Nuke] = 3;
		ship.m_SpriteBase.m_Health = 10;
		
		Assert.Equal(300, checkPoint.m_SceneInfo.m_Score);
		Assert.Equal(0, checkPoint.m_PlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Nuke]);
		Assert.Equal(30, checkPoint.m_PlayerHealth);
		Assert.Equal(ForceField.ShieldType.Invincibility, checkPoint.m_ActiveShieldType);
		Assert.Equal(ship.ShieldTotalTimeout - 2f, checkPoint.m_ShieldTimeRemaining, 3);
	}
	
	[Fact]
	public void TheEquippedCannonFiresWhileTheScreenIsHeldAndItsShotsKill()
	{
		// A cannon mount on the ship with its pool of universal projectiles, as the ship prefab has.
		GameObject shot = Inactive("Shot", null);
		shot.layer = LayerMask.NameToLayer("PlayerWeapon");
		GameObject warhead = Inactive("Warhead", shot.transform);
		warhead.AddComponent<MeshRenderer>().sharedMaterial = PlayerHUD3D.mSelf.m_WeaponButtonPrefab.GetComponent<MeshRenderer>().sharedMaterial;
		warhead.AddComponent<MeshFilter>();
		warhead.AddComponent<AtlasSprite>();
		GameObject hitbox = Inactive("Collider", shot.transform);
		hitbox.AddComponent<SphereCollider>().isTrigger = true;
		GameObject homing = Inactive("Homing", shot.transform);
		homing.tag = "HomingCollider";
		HomingProjectile homingProjectile = homing.AddComponent<HomingProjectile>();
		homingProjectile.GetComponent<SphereCollider>().isTrigger = true;
		shot.AddComponent<SpriteBase>();
		UniversalProjectile universal = shot.AddComponent<UniversalProjectile>();
		universal.m_WarHead = warhead;
		universal.m_ProjectileCollider = hitbox;
		universal.m_HomingProjectile = homingProjectile;
		homingProjectile.m_Projectile = shot.GetComponent<Projectile>();
		warhead.SetActive(true);
		hitbox.SetActive(true);
		homing.SetActive(true);
		Resources.Register("Shot", shot);
		
		GameObject pool = Inactive("CannonShots", null);
		ProjectileManager manager = pool.AddComponent<ProjectileManager>();
		manager.m_ProjectilePrefab = shot.GetComponent<Projectile>();
		manager.m_TotalWeapons = 6;
		manager.m_ManageSpawnType = ProjectileManager.ManageSpawnType.Manual;
		manager.m_Velocity = new Vector3(0.2f, 0f, 0f);
		pool.SetActive(true);
		GameObject mount = Inactive("Cannon", PlayerShip.mSelf.m_Transform);
		mount.AddComponent<WeaponMount>().m_ProjectileManager = manager;
		mount.SetActive(true);
		
		LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard] = 1;
		LevelManager.UpdateWeaponMods();
		SpriteBase enemy = Sprite("Enemy", new Vector3(5f, 0f, 0f), 30, 10, 20, false);
		Step(30);
		Assert.Equal(0, LevelManager.mSceneInfo.m_ShotsFired);
		
		Input.mousePosition = Camera.main.WorldToScreenPoint(PlayerShip.mSelf.m_Transform.position);
		Input.SetMouseButton(0, true);
		Step(120);
		Input.SetMouseButton(0, false);
		
		Assert.True(LevelManager.mSceneInfo.m_ShotsFired >= 3);
		Assert.True(enemy.m_Available);
		Assert.Equal(20, LevelManager.mSceneInfo.m_Score);
		Assert.Equal(1, LevelManager.mSceneInfo.m_EnemiesKilled);
	}
}
