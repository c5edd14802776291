using System;
using System.Linq;
using System.Xml;
using UnityEngine;

/// <summary>
/// Unity's part of a mission: the objects a mission scene holds (camera, level and spawn managers,
/// the player's ship with its shield and weapon mounts, HUD, briefing, summary and game-over
/// screens, pickup pools), the prefabs the mission loads from Resources, and a player who answers
/// the briefing, flies at the enemies with the screen held and presses the end screens' buttons.
/// </summary>
public static class MissionScene
{
	public enum Outcome { Playing, Complete, GameOver, MissionMap, FrameCap }

	/// <summary>Seconds each frame of play takes.</summary>
	public static float mFrameTime = 1f / 60f;

	static Material mTextured;
	static bool mPlayPressed;

	#region Start of play

	/// <summary>A fresh engine and prefabs, a new game at the difficulty, the mission started from the map.</summary>
	public static void Open(MissionMap.Missions mission, SaveSlots.Difficulty difficulty)
	{
		Reset(difficulty, true);
		LevelManager.LoadPlayerInfo();
		// The mission map's start button.
		MissionMap.mSelectedMission = MissionSpawnManager.mCurrentMission = mission;
		LoadLevel(mission.ToString());
	}

	/// <summary>A new game on a profile that has not flown the tutorial: the save-slot screen sends it there.</summary>
	public static void OpenTutorial()
	{
		Reset(SaveSlots.Difficulty.Easy, false);
		LoadLevel("Tutorial");
	}

	/// <summary>
	/// What the profile and save-slot screens store for a pilot who starts a new game; one past the
	/// tutorial has it marked flown.
	/// </summary>
	static void Reset(SaveSlots.Difficulty difficulty, bool tutorialDone)
	{
		Engine.Reset();
		SpriteBase.ResetStatic();
		PauseButton.mGamePaused = false;
		Engine.OnLoadLevel = Build;
		mPlayPressed = false;
		mTextured = new Material(Mat()) { mainTexture = new Texture2D(1, 1) };
		mTextured.mainTexture.name = "WeaponIcons";
		RegisterPrefabs();

		XmlDocument doc = Profiles.LoadDocument();
		XmlElement profile = doc.CreateElement("Profile");
		profile.SetAttribute("name", Profiles.mCurrentProfile = "Pilot");
		doc.DocumentElement.AppendChild(profile);
		Profiles.SaveDocument(doc);
		MissionSpawnManager.mCurrentMission = MissionMap.Missions.Mission1;
		SaveSlots.CreateSaveSlot(difficulty);
		if (tutorialDone)
			SharedCode.PlayerInfo.SaveTutorialComplete();
	}

	static void LoadLevel(string level)
	{
		Application.LoadLevel(level);
		Engine.Step(mFrameTime);
	}

	#endregion

	#region The player

	/// <summary>
	/// Plays frames until the mission ends (Next pressed on the saved summary, the game-over screen
	/// up, or the mission map loaded), until stop (asked after every frame) says so, or until the
	/// frame cap is hit.
	/// </summary>
	public static Outcome Play(int maxFrames, Func<bool> stop = null)
	{
		for (int frame = 0; frame < maxFrames; frame++)
		{
			Outcome outcome = Step();
			if (outcome != Outcome.Playing || (stop != null && stop()))
				return outcome;
		}
		Input.SetMouseButton(0, false);
		return Outcome.FrameCap;
	}

	/// <summary>
	/// One frame of play: the briefing's Play, then the ship flown at the nearest enemy (or pickup)
	/// with the screen held; at the end the summary's Next once the profile is saved.
	/// </summary>
	public static Outcome Step()
	{
		if (Application.loadedLevelName == "MissionMap")
			return Outcome.MissionMap;
		if (GameOverBG.mSelf != null && GameOverBG.mSelf.m_ExitButton.gameObject.activeInHierarchy && ScreenFade.mSelf.CurrentState != ScreenFade.FadeState.FadeOut)
			return Outcome.GameOver;

		// The briefing's Play, once each time it shows; its fade then leads into play.
		bool briefing = MissionControlBG.mSelf != null && MissionControlBG.mSelf.gameObject.activeSelf;
		if (briefing && !mPlayPressed && Shown(MissionControlBG.mSelf.m_PlayButton))
		{
			Press(MissionControlBG.mSelf.m_PlayButton);
			mPlayPressed = true;
			return Outcome.Playing;
		}
		mPlayPressed &= briefing;
		if (Shown(MissionSummary.mSelf.m_NextMission) && !SavingMessage.mSelf.gameObject.activeSelf && ScreenFade.mSelf.CurrentState != ScreenFade.FadeState.FadeOut)
		{
			Press(MissionSummary.mSelf.m_NextMission);
			return Outcome.Complete;
		}

		PlayerShip ship = PlayerShip.mSelf;
		bool playing = LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing && ScreenFade.mSelf.CurrentState != ScreenFade.FadeState.FadeOut;
		SpriteBase target = playing && ship.m_IsAlive ? Nearest(ship.m_Transform.position) : null;
		Vector3 aim = ship.m_Transform.position;
		if (target != null)
		{
			// Level with the target a few units short of it, or onto a pickup.
			aim = target.m_Transform.position;
			if (target.m_LayerName != "Pickup")
				aim.x = Mathf.Max(CameraHelper.mScreenBounds3D.m_Left + 1f, Mathf.Min(aim.x - 4f, -3f));
		}
		// The touch control keeps the ship m_TouchOffset ahead of the finger.
		Input.mousePosition = Camera.main.WorldToScreenPoint(aim - ship.m_TouchOffset);
		Input.SetMouseButton(0, playing);
		Engine.Step(mFrameTime);
		return Outcome.Playing;
	}

	static SpriteBase Nearest(Vector3 from)
	{
		SpriteBase nearest = null;
		bool enemy = false;
		foreach (SpriteBase s in SpriteBase.mAllSprites)
		{
			bool isEnemy = s.m_IsShootableEnemy && s.m_LayerName != "EnemyWeaponShootable";
			if (s.m_Available || s.m_Detonating || !s.m_CurrentlyInScreen || (!isEnemy && (enemy || s.m_LayerName != "Pickup")))
				continue;
			if (nearest == null || (isEnemy && !enemy) || (from - s.m_Transform.position).sqrMagnitude < (from - nearest.m_Transform.position).sqrMagnitude)
			{
				nearest = s;
				enemy = isEnemy;
			}
		}
		return nearest;
	}

	static bool Shown(Clickable3DObject button) { return button.gameObject.activeInHierarchy && button.enabled; }

	public static void Press(Clickable3DObject button) { Tap(button.transform.position); }

	/// <summary>A tap: a finger still down from flying lifted, then pressed and released there, a frame each.</summary>
	public static void Tap(Vector3 world)
	{
		Input.SetMouseButton(0, false);
		Engine.Step(mFrameTime);
		Input.mousePosition = Camera.main.WorldToScreenPoint(world);
		Input.SetMouseButton(0, true);
		Engine.Step(mFrameTime);
		Input.SetMouseButton(0, false);
		Engine.Step(mFrameTime);
	}

	#endregion

	#region Parts and prefabs

	/// <summary>A scene object, inactive until Build wakes it, at x, y (the parent's depth) on its layer.</summary>
	static GameObject Make(string name, Transform parent, float x, float y, string layer = "Default")
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		g.layer = LayerMask.NameToLayer(layer);
		g.transform.parent = parent;
		g.transform.position = new Vector3(x, y, parent != null ? parent.position.z : 0f);
		return g;
	}

	/// <summary>A component as Unity loads it: its fields set before it wakes.</summary>
	static T Build<T>(GameObject g, Action<T> fields, bool active = true) where T : Component
	{
		T c = g.GetComponent<T>() ?? g.AddComponent<T>();
		if (fields != null)
			fields(c);
		g.SetActive(active);
		return c;
	}

	static Material Mat() { return new Material((Shader)null); }

	static void Trigger(GameObject g, float radius)
	{
		g.AddComponent<SphereCollider>().isTrigger = true;
		g.GetComponent<SphereCollider>().radius = radius;
	}

	static MeshRenderer Quad(GameObject g, float w, float h)
	{
		g.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(w, h, 0.01f)) };
		MeshRenderer r = g.AddComponent<MeshRenderer>();
		r.sharedMaterial = Mat();
		return r;
	}

	/// <summary>A flat mesh of its own (a bar, a star, an icon) under the parent.</summary>
	static MeshRenderer Part(Transform parent, float x, float y, float w, float h)
	{
		GameObject g = Make("Part", parent, x, y);
		g.SetActive(true);
		return Quad(g, w, h);
	}

	static TextMesh Text(Transform parent)
	{
		GameObject g = Make("Text", parent, parent.position.x, parent.position.y);
		g.AddComponent<MeshRenderer>().sharedMaterial = Mat();
		return Build<TextMesh>(g, null);
	}

	/// <summary>A caption typed out a character at a time (quickly, as the designer sets it).</summary>
	static TypingText Typing(Transform parent)
	{
		GameObject g = Make("Typing", parent, parent.position.x, parent.position.y);
		g.AddComponent<MeshRenderer>().sharedMaterial = Mat();
		g.AddComponent<TextMesh>();
		return Build<TypingText>(g, t => t.m_DelayPerChar = 0.02f);
	}

	static Clickable3DObject Button(Transform parent, float x, float y, string label)
	{
		GameObject g = Make("Button " + label, parent, x, y);
		g.AddComponent<BoxCollider>().size = new Vector3(1.6f, 0.5f, 1f);
		Quad(g, 1.6f, 0.5f);
		Text(g.transform).text = label;
		return Build<Clickable3DObject>(g, null);
	}

	/// <summary>A pooled sprite on its layer with a trigger collider of the given radius.</summary>
	static GameObject Sprite(string name, string layer, float radius, int health, int damage, int points)
	{
		GameObject g = Make(name, null, 0f, 0f, layer);
		Trigger(g, radius);
		Quad(g, radius * 2f, radius * 2f);
		SpriteBase s = g.AddComponent<SpriteBase>();
		s.m_MaxHealth = health;
		s.m_Damage = damage;
		s.m_Points = points;
		s.m_SphereColliderRadus = radius;
		return g;
	}

	static GameObject Prefab(string path, GameObject g) { Resources.Register(path, g); return g; }

	static ProjectileManager Pool(string name, Transform parent, string prefab, int count, Vector3 velocity)
	{
		return Build<ProjectileManager>(Make(name, parent, parent != null ? parent.position.x : 0f, parent != null ? parent.position.y : 0f), p =>
		{
			p.m_ProjectilePrefab = ((GameObject)Resources.Load(prefab)).GetComponent<Projectile>();
			p.m_TotalWeapons = count;
			p.m_ManageSpawnType = ProjectileManager.ManageSpawnType.Manual;
			p.m_Velocity = velocity;
		});
	}

	/// <summary>An enemy ship; an armed one carries a gun firing aimed shots every two seconds.</summary>
	static GameObject Ship(string name, string layer, float radius, int health, int points, bool armed)
	{
		GameObject g = Sprite(name, layer, radius, health, 20, points);
		g.AddComponent<EnemyShip>();
		if (armed)
		{
			g.AddComponent<EnemyPrimaryWeaponController>();
			Pool("Gun", g.transform, "Shots/EnemyShot", 3, new Vector3(0.1f, 0f, 0f));
		}
		return g;
	}

	/// <summary>
	/// The HUD's icon atlas and the prefabs a mission scene loads: enemy, ship group, boss and pickup
	/// managers' ships, shots and asteroids.
	/// </summary>
	static void RegisterPrefabs()
	{
		string atlas = "<Atlas>";
		foreach (string name in Enum.GetNames(typeof(Atlas_WeaponIcons.SpriteNames)).Concat(Enum.GetNames(typeof(Atlas_WeaponProjectiles.SpriteNames))))
		{
			atlas += "<Sprite Name='" + name + "' Mesh='Meshes/" + name + ".asset'/>";
			Resources.Register("Meshes/" + name, new Mesh());
		}
		Resources.Register("Atlases/WeaponIcons/WeaponIcons_Data", new TextAsset(atlas + "</Atlas>"));

		GameObject text = Make("ScrollingText", null, 0f, 0f);
		Text(text.transform);
		Prefab("ScrollingText", text).AddComponent<ScrollingText>();
		GameObject button = Make("WeaponButton", null, 0f, 0f);
		Quad(button, 0.6f, 0.6f).sharedMaterial = mTextured;
		button.AddComponent<AtlasSprite>();
		Prefab("WeaponButton", button).AddComponent<WeaponButton>();
		Quad(Prefab("HUD/Block", Make("Block", null, 0f, 0f)), 0.2f, 0.2f);
		Prefab("Shots/EnemyShot", Sprite("EnemyShot", "EnemyWeapon", 0.1f, 1, 10, 0)).AddComponent<Projectile>();
		Prefab("Sequence/Asteroid", Sprite("Asteroid", "Environment", 0.5f, 30, 20, 20)).AddComponent<Projectile>();
		Prefab("Shots/Cannon", PlayerShot(UniversalProjectile.ProjectileType.Cannon));
		Prefab("Shots/Missile", PlayerShot(UniversalProjectile.ProjectileType.Missile));

		foreach (MissionSpawnManager.EnemyType type in Enum.GetValues(typeof(MissionSpawnManager.EnemyType)))
		{
			// The crate dropper is no enemy the mission counts, but it can be shot; ships that come
			// in from around the screen seek the player.
			bool crates = type == MissionSpawnManager.EnemyType.WaypointCrateDropper, armed = !crates && !type.ToString().EndsWith("_Unarmed");
			GameObject ship = Ship(type.ToString(), crates ? "Environment" : "Enemy", 0.4f, armed ? 30 : 20, 10 + 5 * ((int)type / 4), armed);
			if (new MissionSpawnManager.SpawnTrigger(type, MissionSpawnManager.TriggerType.Time).Side == MissionSpawnManager.SpawnSide.RandomSide)
				ship.AddComponent<EnemySeek>();
			GameObject manager = Make("EnemyManager", null, 9f, 0f);
			Quad(manager, 1f, 8f);
			Prefab("EnemyManagers/PF_" + type, manager).AddComponent<EnemyManager>().m_EnemyShipPrefab = Prefab("Ships/" + type, ship).GetComponent<EnemyShip>();
			manager.GetComponent<EnemyManager>().m_TotalEnemies = 8;
			manager.GetComponent<EnemyManager>().m_UnitOffset = new Vector2(1f, 1f);
		}

		// Lightning bridgers: two ships with a bolt between them, flying left together.
		GameObject group = Make("LightningBridgers", null, 0f, 0f);
		Transform[] ends = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			ends[i] = Ship("Bridger", "Enemy", 0.4f, 20, 15, false).transform;
			ends[i].parent = group.transform;
			ends[i].localPosition = new Vector3(0f, i == 0 ? 1.5f : -1.5f, 0f);
			ends[i].gameObject.SetActive(true);
		}
		Build<LightningBolt>(Make("Bolt", group.transform, 0f, 0f), b => { b.m_Start = ends[0]; b.m_End = ends[1]; });
		group.AddComponent<LightningBoltController>();
		group.AddComponent<EnemyShipGroup>().m_Direction = new Vector3(-0.03f, 0f, 0f);
		EnemyShipGroupManager groups = Prefab("ShipGroupManagers/PF_LightningBridgers", Make("ShipGroupManager", null, 9f, 0f)).AddComponent<EnemyShipGroupManager>();
		groups.m_EnemyShipGroupPrefab = Prefab("ShipGroups/LightningBridgers", group).GetComponent<EnemyShipGroup>();
		groups.m_TotalEnemies = 1;

		for (int index = 1; index <= 8; index++)
		{
			// A boss with two guns mounted on it.
			GameObject boss = Sprite("Boss" + index, "EnemyBoss", 1.2f, 600 + 200 * index, 50, 1000 * index);
			for (int gun = 0; gun < 2; gun++)
			{
				GameObject mounted = Ship("BossGun", "EnemyBoss", 0.3f, 120, 40, true);
				mounted.transform.parent = boss.transform;
				mounted.transform.localPosition = new Vector3(-0.8f, gun == 0 ? 1f : -1f, 0f);
				mounted.SetActive(true);
			}
			BossManager manager = Prefab("BossManagers/PF_BossManager" + index, Make("BossManager", null, 5f, 0f)).AddComponent<BossManager>();
			manager.m_EnemyBossShipPrefab = Prefab("Bosses/Boss" + index, boss).AddComponent<EnemyBossShip>();
			manager.m_TotalEnemies = 1;
		}

		foreach (Pickup.PickupType type in Enum.GetValues(typeof(Pickup.PickupType)))
		{
			GameObject pickup = Prefab("Pickups/" + type, Sprite(type.ToString(), "Pickup", 0.3f, 1, 0, 0));
			pickup.AddComponent<Projectile>();
			pickup.AddComponent<Pickup>().m_PickupType = type;
		}
	}

	/// <summary>The player's universal projectile: a warhead sprite, its hit collider and a homing sensor.</summary>
	static GameObject PlayerShot(UniversalProjectile.ProjectileType type)
	{
		GameObject shot = Make("Shot" + type, null, 0f, 0f, "PlayerWeapon");
		GameObject warhead = Make("Warhead", shot.transform, 0f, 0f, "PlayerWeapon");
		Quad(warhead, 0.2f, 0.2f).sharedMaterial = mTextured;
		warhead.AddComponent<AtlasSprite>();
		GameObject hitbox = Make("Collider", shot.transform, 0f, 0f, "PlayerWeapon");
		Trigger(hitbox, 0.2f);
		GameObject homing = Make("Homing", shot.transform, 0f, 0f, "PlayerWeapon");
		homing.tag = "HomingCollider";
		Trigger(homing, 0.5f);
		shot.AddComponent<SpriteBase>();
		UniversalProjectile universal = shot.AddComponent<UniversalProjectile>();
		universal.m_ProjectileType = type;
		universal.m_WarHead = warhead;
		universal.m_ProjectileCollider = hitbox;
		universal.m_HomingProjectile = homing.AddComponent<HomingProjectile>();
		universal.m_HomingProjectile.m_Projectile = shot.GetComponent<Projectile>();
		warhead.SetActive(true);
		hitbox.SetActive(true);
		homing.SetActive(true);
		return shot;
	}

	#endregion

	#region The scene

	/// <summary>
	/// Builds the scene Application.LoadLevel names: a mission ("Mission1".."Mission48") or the
	/// tutorial. Other scenes (the menus) are not built here.
	/// </summary>
	public static void Build(string level)
	{
		bool tutorial = level == "Tutorial";
		if (!tutorial && !level.StartsWith("Mission"))
			return;
		MissionMap.Missions mission = MissionSpawnManager.mCurrentMission;

		GameObject camera = Make("Main Camera", null, 0f, 0f);
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>().orthographic = true;
		Build<CameraHelper>(camera, null);
		if (WebInterface.mSelf == null)
			Build<WebInterface>(Make("WebInterface", null, 0f, 0f), null);
		Build<ScreenFade>(Make("ScreenFade", null, 0f, 0f), f => f.gameObject.AddComponent<GUITexture>());
		Build<ScrollingTextManager>(Make("ScrollingTextManager", null, 0f, 0f), m =>
		{
			m.m_ScrollingTextPrefab = ((GameObject)Resources.Load("ScrollingText")).GetComponent<ScrollingText>();
			m.m_ColorMaterials = new[] { Mat(), Mat(), Mat(), Mat(), Mat() };
		});
		Build<EnvironmentList>(Make("Environment", null, 0f, 0f), e =>
		{
			if (MissionSpawnManager.GetMissionType(mission) == MissionSpawnManager.MissionType.Sequence)
				e.m_FinalSequenceManager = FinalSequence(mission);
		});
		Build<PickupManager>(Make("PickupManager", null, 8f, 0f), m =>
		{
			Func<Pickup.PickupType, int, ProjectileManager> pool = (type, count) => Pool(type.ToString(), m.transform, "Pickups/" + type, count, Vector3.zero);
			m.m_HealthPickups = pool(Pickup.PickupType.Health, 2);
			m.m_GreenCrystalPickups = pool(Pickup.PickupType.GreenCrystal, 2);
			m.m_NukePickups = pool(Pickup.PickupType.Nuke, 1);
			m.m_ArmorShieldPickups = pool(Pickup.PickupType.ArmorShield, 1);
			m.m_GoldBarPickups = pool(Pickup.PickupType.GoldBar, 20);
			m.m_ReflectionShieldPickups = pool(Pickup.PickupType.ReflectionShield, 1);
			m.m_SpiralBombPickups = pool(Pickup.PickupType.SpiralBlast, 1);
			m.m_TurretPickups = pool(Pickup.PickupType.Turret, 1);
			m.m_InvincibilityShieldPickups = pool(Pickup.PickupType.InvincibilityShield, 1);
			m.m_EnhancerPickups = pool(Pickup.PickupType.ItemCrate, 4);
			m.m_GoldShieldPickups = pool(Pickup.PickupType.GoldShield, 1);
		});
		BuildHud();
		BuildShip();
		BuildScreens(tutorial);
		Build<LevelManager>(Make("LevelManager", null, 0f, 0f), l =>
		{
			l.m_IsTutorialLevel = tutorial;
			l.gameObject.AddComponent<MissionSpawnManager>();
		});
	}

	/// <summary>
	/// The pattern of asteroids (or mines, later) flown through at the end of a sequence mission,
	/// spawned from two areas right of the screen.
	/// </summary>
	static PatternSpawnManager FinalSequence(MissionMap.Missions mission)
	{
		GameObject g = Make("FinalSequence", null, 0f, 0f);
		for (int i = 0; i < 2; i++)
		{
			GameObject area = Make("Area", g.transform, 9f, i == 0 ? 2f : -2f);
			Quad(area, 1f, 3.5f);
			Build<ProjectileManager>(area, p =>
			{
				p.m_ProjectilePrefab = ((GameObject)Resources.Load("Sequence/Asteroid")).GetComponent<Projectile>();
				p.m_TotalWeapons = 4;
			});
		}
		return Build<PatternSpawnManager>(g, p => p.m_Patterns = new[] { (PatternSpawnManager.Pattern)((int)mission / 6) });
	}

	/// <summary>
	/// The HUD: captions, weapon buttons, experience, health and armor meters, the level-up burst
	/// and the pause button under the top border.
	/// </summary>
	static void BuildHud()
	{
		Transform hud = Make("HUD", null, 0f, 0f).transform;
		hud.position = new Vector3(0f, 0f, -5f);
		GameObject block = (GameObject)Resources.Load("HUD/Block");
		Build<PauseButton>(Make("PauseButton", hud, 7f, 4.5f), p =>
		{
			p.m_Clickable3DObject = Button(p.transform, 7f, 4.5f, "||");
			p.m_ForeGround_Pause = Part(p.transform, 7f, 4.5f, 0.5f, 0.5f);
			p.m_ForeGround_Add = Part(p.transform, 7f, 4.5f, 0.5f, 0.5f);
			p.m_ScrollingCaption = Build<AnimatePosition>(Make("Caption", p.transform, 6f, 4.5f), null);
		});
		Build<HUDUnderlayTopBorder>(Make("TopBorder", hud, 0f, 4.5f), null);
		Build<PlayerHUD3D>(hud.gameObject, h =>
		{
			h.m_Gold = Text(hud); h.m_Lives = Text(hud); h.m_TimeValue = Text(hud); h.m_KillsValue = Text(hud); h.m_ScoreValue = Text(hud);
			h.m_ArmorCaption = Text(hud); h.m_ShieldCaption = Text(hud); h.m_GunnerCaption = Text(hud);
			h.m_WeaponButtonPlaceholder = Part(hud, 5f, -4f, 3f, 1f);
			h.m_WeaponButtonPrefab = ((GameObject)Resources.Load("WeaponButton")).GetComponent<WeaponButton>();
			h.m_BossHealthMeterParent = Make("BossHealth", hud, 0f, 4f);
			h.m_BossHealthMeter = Part(h.m_BossHealthMeterParent.transform, 0f, 4f, 4f, 0.2f);
			h.m_DamageOverlay = Part(hud, 0f, 0f, 15f, 10f);
			h.m_NoExperienceSymbol = Build<AnimateVisibility>(Make("NoExperience", hud, -2f, 4.5f), v => v.gameObject.AddComponent<MeshRenderer>());
			h.m_BuyAdvRanksButton = Button(hud, -2f, 4.5f, "Ranks");
			h.m_BuyAdvRanksButton.gameObject.SetActive(false);
		});
		Build<PlayerExperienceMeter3D>(Make("Experience", hud, -4f, 4.5f), e =>
		{
			e.m_MeshFG = Part(e.transform, -4f, 4.5f, 2f, 0.1f);
			e.m_NextLevelValue = Text(e.transform);
		});
		Build<PlayerHealthMeter3D>(Make("Health", hud, -7f, 4.2f), m => { Quad(m.gameObject, 0.2f, 0.2f); m.m_BlockPrefab = m.m_BlockBGPrefab = block; });
		Build<PlayerArmorMeter3D>(Make("Armor", hud, -7f, 3.9f), m => { Quad(m.gameObject, 0.2f, 0.2f); m.m_BlockPrefab = m.m_BlockBGPrefab = block; });
		Build<PlayerLevelUpEmitter>(Make("LevelUp", hud, 0f, 0f), e =>
		{
			e.m_InnerCircle = e.gameObject.AddComponent<ParticleEmitter>();
			e.m_OuterCircle = Make("Outer", e.transform, 0f, 0f).AddComponent<ParticleEmitter>();
			e.m_Spikes = Make("Spikes", e.transform, 0f, 0f).AddComponent<ParticleEmitter>();
		});
	}

	/// <summary>The player's ship: its shield, and a cannon and a missile mount, each firing its own pool.</summary>
	static void BuildShip()
	{
		GameObject ship = Sprite("PlayerShip", "Player", 0.4f, 50, 10, 0);
		ship.transform.position = new Vector3(-5f, 0f, 0f);
		GameObject shield = Make("Shield", ship.transform, -5f, 0f, "Player");
		Trigger(shield, 1f);
		Quad(shield, 2f, 2f);
		Build<ForceField>(shield, f => f.m_Materials = new[] { Mat(), Mat(), Mat(), Mat() });
		for (int i = 0; i < 2; i++)
		{
			string kind = i == 0 ? "Cannon" : "Missile";
			ProjectileManager pool = Pool(kind + "Shots", null, "Shots/" + kind, 8, new Vector3(i == 0 ? 0.25f : 0.18f, 0f, 0f));
			Build<WeaponMount>(Make(kind, ship.transform, -4.5f, -0.2f * i), w =>
			{
				w.m_ProjectileManager = pool;
				w.m_FireDelay = i == 0 ? 0.25f : 0.6f;
			});
		}
		Build<PlayerShip>(ship, p => p.m_Shield = shield.transform);
	}

	/// <summary>
	/// The briefing, mission summary, saving message and game-over screens (and the tutorial's
	/// message box), each a faded panel with its buttons.
	/// </summary>
	static void BuildScreens(bool tutorial)
	{
		Build<MissionControlBG>(Make("MissionControl", null, 0f, 0f), m =>
		{
			m.transform.position = new Vector3(0f, 0f, -6f);
			Quad(m.gameObject, 10f, 6f);
			m.m_PlayButton = Button(m.transform, 2f, -2f, "Play");
			m.m_ConfigButton = Button(m.transform, -2f, -2f, "Ship Config");
		});
		Build<MissionSummary>(Make("MissionSummary", null, 0f, 0f), s =>
		{
			s.transform.position = new Vector3(0f, 0f, -6f);
			s.m_MeshRendererBG = Quad(s.gameObject, 10f, 8f);
			s.gameObject.AddComponent<MeshFadeRecursive>();
			s.m_MissionSummaryStatRows = new MissionSummaryStatRow[3];
			for (int i = 0; i < 3; i++)
			{
				s.m_MissionSummaryStatRows[i] = Build<MissionSummaryStatRow>(Make("Row", s.transform, 0f, 2f - i), r =>
				{
					r.m_RowType = (MissionMapStarRow.RowType)i;
					r.m_Stars = new[] { Part(r.transform, 3f, 2f - i, 0.4f, 0.4f), Part(r.transform, 3.5f, 2f - i, 0.4f, 0.4f), Part(r.transform, 4f, 2f - i, 0.4f, 0.4f) };
					r.m_TypingText_Caption = Typing(r.transform);
					r.m_TypingText_Value = Typing(r.transform);
					r.m_TypingText_GoalCaption = Typing(r.transform);
					r.m_TypingText_GoalValues = new[] { Typing(r.transform), Typing(r.transform), Typing(r.transform) };
				});
			}
			s.m_ReplayMission = Button(s.transform, -2f, -3f, "Replay");
			s.m_NextMission = Button(s.transform, 2f, -3f, "Next");
		});
		Build<SavingMessage>(Make("SavingMessage", null, 0f, -4.5f), m =>
		{
			Quad(m.gameObject, 3f, 0.5f);
			m.gameObject.AddComponent<MeshFadeRecursive>();
			m.m_Caption = Text(m.transform);
		});
		Build<GameOverBG>(Make("GameOver", null, 0f, 0f), g =>
		{
			g.transform.position = new Vector3(0f, 0f, -7f);
			Quad(g.gameObject, 10f, 6f);
			g.m_RestartButton = Button(g.transform, -3f, -1f, "Restart");
			g.m_CheckpointButton = Button(g.transform, 0f, -1f, "Checkpoint");
			g.m_ExitButton = Button(g.transform, 3f, -1f, "Exit");
		});
		if (!tutorial)
			return;
		Build<TutorialMessage>(Make("TutorialMessage", null, 0f, 0f), t =>
		{
			t.transform.position = new Vector3(0f, 2.5f, -6f);
			Quad(t.gameObject, 10f, 3f);
			t.gameObject.AddComponent<MeshFadeRecursive>();
			t.m_Title = Text(t.transform);
			t.m_Caption = Typing(t.transform);
			t.m_Caption.gameObject.AddComponent<AnimateVisibility>();
			t.m_OkButton = Button(t.transform, 2f, 1.5f, "Ok");
			t.m_ReplayButton = Button(t.transform, -2f, 1.5f, "Exit Tutorial");
			t.m_IconBG = Part(t.transform, -4f, 2.5f, 0.6f, 0.6f);
			t.m_IconBG.sharedMaterial = mTextured;
			t.m_IconBG.gameObject.AddComponent<AtlasSprite>();
		});
		// Where the message waits while the menu is open.
		Build<TutorialAnchor>(Make("Anchor", null, 0f, -3.5f), a => { Quad(a.gameObject, 1f, 1f); a.m_Location = TutorialAnchor.Location.BottomCenter; });
	}

	#endregion
}
