using UnityEngine;

/// <summary>
/// The in-mission weapon buttons: one per WeaponType, shown at the bottom right while the player
/// holds a single use item (or has the gold shield equipped). Pressing one uses the item.
/// </summary>
public class WeaponButton : MonoBehaviour
{
	/// <summary>
	/// Item types; the values index PlayerInfo.m_WeaponItems and m_WeaponModifiers and are saved,
	/// so the order is fixed. Single use items come first, then enhancers (cannon 11-14, missile
	/// 16-18, wave blade 22-25, photon 26-28, plasma 29-31, gunner 38-41), then warheads (standard
	/// cannon 42, standard missile 43) and boosters. The chip names at the end are the same items
	/// under the names the ship's stats use.
	/// </summary>
	public enum WeaponType
	{
		Useable_Nuke,
		Useable_ArmorShield,
		Useable_ReflectionShield,
		Useable_Turret,
		Useable_InvincibilityShield,
		Useable_SpiralBlast,
		Useable_ForceBlast,
		Useable_Health,
		
		Enhancer_Regeneration,
		Enhancer_Cannon_Scale,
		Enhancer_Cannon_Wave,
		Enhancer_Cannon_Homing,
		Enhancer_Cannon_Speed,
		Enhancer_Cannon_Damage,
		Enhancer_Cannon_Burst,
		Enhancer_Missile_Burst,
		Enhancer_Missile_Homing,
		Enhancer_Missile_Damage,
		Enhancer_Missile_Speed,
		Enhancer_Laser_Damage,
		Enhancer_Laser_Duration,
		Enhancer_Laser_Spread,
		Enhancer_WaveBlade_Speed,
		Enhancer_WaveBlade_Scale,
		Enhancer_WaveBlade_Homing,
		Enhancer_WaveBlade_Damage,
		Enhancer_PhotonCannon_Speed,
		Enhancer_PhotonCannon_Homing,
		Enhancer_PhotonCannon_Damage,
		Enhancer_PlasmaMissile_Speed,
		Enhancer_PlasmaMissile_Homing,
		Enhancer_PlasmaMissile_Damage,
		Enhancer_Gravity,
		Enhancer_Compound_Double,
		Enhancer_Compound_Tri,
		Enhancer_Compound_Quad,
		Enhancer_Compound_Quint,
		Special_GoldShield,
		Enhancer_Gunner_Speed,
		Enhancer_Gunner_Damage,
		Enhancer_Gunner_Tracking,
		Enhancer_Gunner_Photons,
		
		Warhead_Cannon_Standard,
		Warhead_Missile_Standard,
		Warhead_Cannon_WaveBlade,
		Warhead_Cannon_Laser,
		Warhead_Cannon_Photon,
		Warhead_Missile_Plasma,
		
		Booster_Damage,
		Booster_Resistance,
		Booster_Shield,
		Booster_Turret,
		Booster_Aptitude,
		Booster_Fortune,
		
		LENGTH,
		/// <summary>
		/// No type.
		/// </summary>
		LastEnum,
		
		HealthRegen = Enhancer_Regeneration,
		GravitationalPull = Enhancer_Gravity,
		DamageBoostChip = Booster_Damage,
		ResistanceChip = Booster_Resistance,
		ShieldBoostChip = Booster_Shield,
		TurretBoost = Booster_Turret,
		ExperienceBooster = Booster_Aptitude,
		FortuneChip = Booster_Fortune
	}
	
	// What one equipped item adds to the ship's stats (LevelManager.UpdateWeaponMods).
	public static float mHealthRegenPerSecond = 1.0f;
	public static float mGravitationalPull = 1.0f;
	public static float mResistancePerItem = 0.005f;
	public static float mExperienceBoostPerItem = 0.01f;
	public static float mShieldBoostPerItem = 0.1f;
	public static float mFortuneBoostPerItem = 0.005f;
	public static int mDamageBoostPerItem = 1;
	public static float mTurretBoostPerItem = 0.1f;
	
	const int mNukeDamage = 500;
	const int mSpiralBlastDamage = 200;
	const int mForceBlastDamage = 100;
	
	/// <summary>
	/// Time.time when the pause menu closed; presses within mIgnoreInputDuration after it are
	/// ignored, so the closing tap does not fire a weapon.
	/// </summary>
	public static float mIgnoreInputStarted;
	const float mIgnoreInputDuration = 0.25f;
	/// <summary>
	/// The HUD area the buttons are laid out in, from its bottom-right corner.
	/// </summary>
	public static Bounds mPlaceHolderBounds;
	
	private static WeaponButton[] mWeaponButtons;
	
	[HideInInspector]
	public WeaponType m_WeaponType = WeaponType.LastEnum;
	
	private Transform m_Transform;
	private MeshRenderer m_MeshRenderer;
	private AtlasSprite m_AtlasSprite;
	
	public static void CreateArray()
	{
		mWeaponButtons = new WeaponButton[(int)WeaponType.LENGTH];
	}
	
	public void SetType(WeaponType type)
	{
		m_WeaponType = type;
		mWeaponButtons[(int)type] = this;
	}
	
	public void Initialize()
	{
		m_Transform = transform;
		m_MeshRenderer = GetComponent<MeshRenderer>();
		m_AtlasSprite = GetComponent<AtlasSprite>();
	}
	
	public void UpdateMaterialForType()
	{
		m_AtlasSprite.ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(GetSpriteNameEnumForType(m_WeaponType)));
	}
	
	/// <summary>
	/// The icon is named after the type, a single use item without its "Useable_" prefix.
	/// </summary>
	public static Atlas_WeaponIcons.SpriteNames GetSpriteNameEnumForType(WeaponType type)
	{
		return (Atlas_WeaponIcons.SpriteNames)System.Enum.Parse(typeof(Atlas_WeaponIcons.SpriteNames), "WeaponIcon_" + type.ToString().Replace("Useable_", ""));
	}
	
	/// <summary>
	/// Single use items show while the player holds any; the gold shield shows while it is equipped
	/// in the current weapon set, as it is never used up.
	/// </summary>
	static int GetUsableCount(WeaponType type)
	{
		if(type == WeaponType.Special_GoldShield)
		{
			return LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)type];
		}
		if(type.ToString().StartsWith("Useable_"))
		{
			return LevelManager.mPlayerInfo.m_WeaponItems[(int)type];
		}
		return 0;
	}
	
	/// <summary>
	/// Shows or hides the type's button for what the player holds, and lays the buttons out again
	/// when that changed.
	/// </summary>
	public static void UpdateWeapon(WeaponType type)
	{
		if(mWeaponButtons == null || mWeaponButtons[(int)type] == null)
		{
			return;
		}
		
		WeaponButton button = mWeaponButtons[(int)type];
		bool show = GetUsableCount(type) > 0;
		
		if(button.gameObject.activeSelf != show)
		{
			button.gameObject.SetActive(show);
			AssignPositions();
		}
	}
	
	public static void ResetAll()
	{
		mIgnoreInputStarted = 0;
		if(mWeaponButtons != null)
		{
			for(int i = 0; i < mWeaponButtons.Length; i++)
			{
				if(mWeaponButtons[i] != null)
				{
					mWeaponButtons[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Lines the shown buttons up from the placeholder's bottom-right corner, leftwards, or upwards
	/// with the vertical layout option.
	/// </summary>
	public static void AssignPositions()
	{
		if(mWeaponButtons == null)
		{
			return;
		}
		
		Vector3 position = new Vector3(mPlaceHolderBounds.max.x, mPlaceHolderBounds.min.y, mPlaceHolderBounds.center.z);
		for(int i = 0; i < mWeaponButtons.Length; i++)
		{
			WeaponButton button = mWeaponButtons[i];
			if(button == null || !button.gameObject.activeSelf)
			{
				continue;
			}
			
			Vector3 size = button.m_MeshRenderer.bounds.size;
			button.m_Transform.position = new Vector3(position.x - size.x * 0.5f, position.y + size.y * 0.5f, position.z);
			
			if(SharedCode.GameOptions.mVerticalLayout)
			{
				position.y += size.y * 1.1f;
			}
			else
			{
				position.x -= size.x * 1.1f;
			}
		}
	}
	
	void Update()
	{
		if(PauseButton.mGamePaused || mIgnoreInputStarted + mIgnoreInputDuration > Time.time)
		{
			return;
		}
		
		Vector3 screenPoint;
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase != TouchPhase.Began)
			{
				return;
			}
			screenPoint = touch.position;
		}
		else if(Input.GetMouseButtonDown(0))
		{
			screenPoint = Input.mousePosition;
		}
		else
		{
			return;
		}
		
		if(m_MeshRenderer.bounds.IntersectRay(Camera.main.ScreenPointToRay(screenPoint)))
		{
			Use();
		}
	}
	
	/// <summary>
	/// Uses one item of this button's type, only while the ship flies in a mission being played.
	/// The tap does not also steer the ship.
	/// </summary>
	void Use()
	{
		PlayerShip ship = PlayerShip.mSelf;
		if(ship == null || !ship.m_IsAlive || LevelManager.mSelf.m_GameState != LevelManager.GameState.Playing)
		{
			return;
		}
		
		ship.m_IgnoreInputUntil = LevelManager.mSceneInfo.m_Time + mIgnoreInputDuration;
		
		switch(m_WeaponType)
		{
			case WeaponType.Useable_Nuke:
				Blast(mNukeDamage, ParticleSpawnManager.Emitters.NukeBlastRing);
				break;
			case WeaponType.Useable_SpiralBlast:
				Blast(mSpiralBlastDamage, ParticleSpawnManager.Emitters.PurpleProtonBlast);
				break;
			case WeaponType.Useable_ForceBlast:
				Blast(mForceBlastDamage, ParticleSpawnManager.Emitters.ShockBallExplosion);
				break;
			case WeaponType.Useable_ArmorShield:
				ship.EnableShield(LevelManager.mSceneInfo.m_Time, ForceField.ShieldType.Armor);
				break;
			case WeaponType.Useable_ReflectionShield:
				ship.EnableShield(LevelManager.mSceneInfo.m_Time, ForceField.ShieldType.Reflection);
				break;
			case WeaponType.Useable_InvincibilityShield:
				ship.EnableShield(LevelManager.mSceneInfo.m_Time, ForceField.ShieldType.Invincibility);
				break;
			case WeaponType.Special_GoldShield:
				// Reusable, but not while a shield is up.
				if(ship.m_ShieldStartTime == 0)
				{
					ship.EnableShield(LevelManager.mSceneInfo.m_Time, ForceField.ShieldType.Gold);
				}
				return;
			case WeaponType.Useable_Turret:
				ship.EnableGunners();
				break;
			case WeaponType.Useable_Health:
				ship.m_SpriteBase.m_Health = ship.m_SpriteBase.m_MaxHealth;
				break;
			default:
				return;
		}
		
		LevelManager.mPlayerInfo.m_WeaponItems[(int)m_WeaponType]--;
		UpdateWeapon(m_WeaponType);
	}
	
	/// <summary>
	/// A free nuke, as given on a level up.
	/// </summary>
	public static void DetonateNukeExternal()
	{
		Blast(mNukeDamage, ParticleSpawnManager.Emitters.NukeBlastRing);
	}
	
	/// <summary>
	/// Hits everything hostile on screen: enemy fire is destroyed, the rest takes the damage (plus
	/// the ship's damage boost) and is scored and blown up when it dies.
	/// </summary>
	static void Blast(int damage, ParticleSpawnManager.Emitters emitter)
	{
		if(PlayerShip.mSelf != null)
		{
			ParticleSpawnManager.SpawnEmitter(emitter, 50, PlayerShip.mSelf.m_Transform.position);
			damage += PlayerShip.mSelf.m_DamageBoost;
		}
		
		if(SpriteBase.mAllSprites == null)
		{
			return;
		}
		
		for(int i = 0; i < SpriteBase.mAllSprites.Length; i++)
		{
			SpriteBase sprite = SpriteBase.mAllSprites[i];
			if(sprite.m_Available || sprite.m_Detonating || !sprite.m_CurrentlyInScreen)
			{
				continue;
			}
			
			if(sprite.m_LayerName == "EnemyWeapon")
			{
				sprite.Detonate();
			}
			else if(sprite.m_IsShootableEnemy && sprite.ApplyDamage(damage))
			{
				sprite.ApplyPoints();
				sprite.Detonate();
			}
		}
	}
}
