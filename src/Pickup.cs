/*
 * Pickup behaviour on a sprite that, each frame, steers itself toward the player ship when the
 * ship's gravitational pull is positive and the pickup is within range, and that can play its
 * pickup sound. Two static tables give, for each pickup type, the minimum seconds between spawns
 * and the earliest mission in which the type may appear. PickupManager reads both tables along
 * with the shared per-type last-spawn-time array, which Awake allocates and so must run before any
 * spawn.
 */
using UnityEngine;
using static SharedCode;

[RequireComponent(typeof(SpriteBase))]
public class Pickup : MonoBehaviour
{
	public enum PickupType
	{
		Health,
		GreenCrystal,
		GunsUpgrade,
		ExtraLife,
		ArmorShield,
		Nuke,

		GoldBar,
		
		ReflectionShield,
		InvincibilityShield,
		
		SpiralBlast,
		ForceBlast,
		Turret,
		
		ItemCrate,
		GoldShield,
		
		/// <summary>
		/// Length is not a pickup; it counts the types above and sizes mLastSpanTimes.
		/// </summary>
		Length
	}
	
	public PickupType m_PickupType;
	public AudioClip m_AudioClip_Pickup;
	
	private SpriteBase m_SpriteBase;
	private Projectile m_Projectile;
	
	/// <summary>
	/// Time.time of the latest spawn for each type, indexed by (int)PickupType; it stays zero until
	/// ForceSpawnPickup writes it.
	/// </summary>
	public static float[] mLastSpanTimes = null;
		
	/// <summary>
	/// Attraction radius per unit of the ship's pull, computed in Awake so that the maximum
	/// Enhancer_Gravity quantity yields a radius of 6 units.
	/// </summary>
	private float m_GravityRangePerUnit;
	
	private void Awake()
	{ 
		mLastSpanTimes = new float[(int)PickupType.Length];
		m_SpriteBase = GetComponent<SpriteBase>(); 
		m_Projectile = GetComponent<Projectile>();
		
        m_GravityRangePerUnit = 6.0f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Gravity);
        
	}
	
	private void Start ()
	{
		
	}
	
	private void Update()
	{
		if(PlayerShip.mSelf.m_GravitationalPull > 0 && PlayerShip.mSelf.m_IsAlive)
		{
			// Depth is dropped so that the distance and the pull work only in the XY plane.
			Vector3 direction = PlayerShip.mSelf.m_Transform.position - m_SpriteBase.m_Transform.position; 
			direction.z = 0; 
			
			float distance = direction.magnitude;
			// Example: with a maximum gravity quantity of 4 and a pull of 2, the range is 2 * 1.5
			// = 3 units, and the direction set below has length 2 * .005 = .01.
			if(distance < PlayerShip.mSelf.m_GravitationalPull * m_GravityRangePerUnit)
			{
				m_SpriteBase.SetDirection(direction.normalized * (PlayerShip.mSelf.m_GravitationalPull * .005f));
			}				
		}  
	}
	public void Audio_PlayPickup()
	{
		// Nothing plays when no clip is assigned or sound is off.
		if(m_AudioClip_Pickup != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_AudioClip_Pickup, transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}
	
	/// <summary>
	/// Unlisted types (GunsUpgrade, ExtraLife, ForceBlast, GoldShield) and GreenCrystal return 0,
	/// so the cooldown check in SpawnPickup never blocks them.
	/// </summary>
	public static float GetMaxSpawnFrequency(PickupType type)
	{
		float maxSpawnFreq = 0f;
		switch(type)
		{
			case PickupType.Health:
				maxSpawnFreq = 120.0f;
				break;
			case PickupType.GreenCrystal:
				break;
			case PickupType.Nuke:
				maxSpawnFreq = 80.0f;
				break;
			case PickupType.ArmorShield:
				maxSpawnFreq = 120.0f;
				break;
			case PickupType.ReflectionShield:
				maxSpawnFreq = 150.0f;
				break;
			case PickupType.InvincibilityShield:
				maxSpawnFreq = 240.0f;
				break;
			case PickupType.GoldBar:
				maxSpawnFreq = 10.0f;
				break;
			case PickupType.SpiralBlast:
				maxSpawnFreq = 80.0f;
				break;
			case PickupType.Turret:
				maxSpawnFreq = 220.0f;
				break;
			case PickupType.ItemCrate:
				maxSpawnFreq = 500.0f;
				break;				
		}
		
		return maxSpawnFreq;
	}
	
	/// <summary>
	/// Types without a case, such as ItemCrate and GoldShield, keep the Mission1 default.
	/// </summary>
	public static MissionMap.Missions GetMinLevelRequirement(PickupType type)
	{
		MissionMap.Missions minPlayerRank = MissionMap.Missions.Mission1;
		
		switch(type)
		{
			case PickupType.Health:
			case PickupType.GreenCrystal:
			case PickupType.GoldBar:
				break;
			case PickupType.Nuke:
				minPlayerRank = MissionMap.Missions.Mission4;
				break;
			case PickupType.ArmorShield:
				minPlayerRank = MissionMap.Missions.Mission7;
				break;
			case PickupType.ReflectionShield:
				minPlayerRank = MissionMap.Missions.Mission15;
				break;
			case PickupType.InvincibilityShield:
				minPlayerRank = MissionMap.Missions.Mission18;
				break;
			
			case PickupType.SpiralBlast:
				minPlayerRank = MissionMap.Missions.Mission3;
				break;
			case PickupType.Turret:
				minPlayerRank = MissionMap.Missions.Mission10;
				break;
		}
		
		return minPlayerRank;
	}
}
