/*
 * Singleton hub that turns pickup requests into pooled spawns. SpawnPickup applies the rules: a
 * type still locked for the current mission becomes a GoldBar, gold bars gain extra quantity from
 * the player's fortune, and a per-type cooldown that fortune shortens can drop the request.
 * ForceSpawnPickup skips those rules. It stamps the type's last-spawn time, then asks the matching
 * ProjectileManager for each item with a randomized drift, position and rotation, and counts the
 * successful spawns in the scene info. mSelf is only assigned in Start.
 */
using UnityEngine;

public class PickupManager : MonoBehaviour 
{
	public static PickupManager mSelf;
	
	public ProjectileManager m_HealthPickups;
	public ProjectileManager m_GreenCrystalPickups; 
	public ProjectileManager m_NukePickups;
	public ProjectileManager m_ArmorShieldPickups;
	public ProjectileManager m_GoldBarPickups;
	public ProjectileManager m_ReflectionShieldPickups;
	public ProjectileManager m_SpiralBombPickups;
	public ProjectileManager m_TurretPickups;
	public ProjectileManager m_InvincibilityShieldPickups;
	/// <summary>
	/// Pool used for the ItemCrate type.
	/// </summary>
	public ProjectileManager m_EnhancerPickups;
	public ProjectileManager m_GoldShieldPickups;


    void Start()
    {
    	mSelf = this;
    }

    void Update()
    {
		
    }

    
    /// <summary>
    /// The int Range excludes its upper bound, so 14 at a fortune of .5 gives 0 to 6. Zero fortune
    /// gives Range(0, 0), which returns 0.
    /// </summary>
    public static int GetAdditionalQtyForFortune(int maxAdditional)
    {
		return UnityEngine.Random.Range(0, (int)(maxAdditional * LevelManager.mPlayerInfo.FortuneFilled));
    }
    
	public static void SpawnPickup(Pickup.PickupType type, Vector3 source, float radius)
	{
		SpawnPickup(type, source, 1, radius);
	}
	
	public static void SpawnPickup(Pickup.PickupType type, Vector3 source, int quantity, float radius)
	{
		// The fallback happens first, so the GoldBar quantity and cooldown rules then apply to the
		// substituted type.
		if(MissionSpawnManager.mCurrentMission < Pickup.GetMinLevelRequirement(type))
		{
			type = Pickup.PickupType.GoldBar;
		}
		
        float fortune = LevelManager.mPlayerInfo.FortuneFilled;
        float maxSpawnFreq = Pickup.GetMaxSpawnFrequency(type);
		switch(type)
		{
			case Pickup.PickupType.GoldBar:
				quantity += GetAdditionalQtyForFortune(14);
				break;
		}
		
		// Fortune cuts the cooldown by up to half: Health's 120 s becomes 120 - 60 * .5 = 90 s at
		// fortune .5, and 60 s at fortune 1.
		maxSpawnFreq -= (maxSpawnFreq * .5f) * fortune;
		
		// If the type spawned more recently than the cooldown allows, the whole request is dropped
		// rather than queued.
		if(Pickup.mLastSpanTimes[(int)type] + maxSpawnFreq > Time.time)
		{
			return;
		}
        
        
        ForceSpawnPickup(type, source, quantity, radius);            
	}
	
	public static void ForceSpawnPickup(Pickup.PickupType type, Vector3 source, int quantity, float radius)
	{
		// The time is stamped before the loop, even if no item ends up spawned.
		Pickup.mLastSpanTimes[(int)type] = Time.time;
		float maxRandomDir = .009f;
		for(int i=0; i<quantity; i++)
		{
			// Drift always heads left, at .02 to .03, with up to .009 of vertical wobble either
			// way. The spawn point is jittered within a square of half-width radius around source.
			Vector3 dir = new Vector3(-UnityEngine.Random.Range(.02f, .03f), UnityEngine.Random.Range(-maxRandomDir, maxRandomDir), 0f);
			Vector3 loc = source + new Vector3(UnityEngine.Random.Range(-radius, radius), UnityEngine.Random.Range(-radius, radius), 0f);
			// These are whole-number Euler angles from -365 to 364, because the int overload
			// excludes the upper bound.
			Vector3 rot = new Vector3(Random.Range(-365, 365), Random.Range(-365, 365), Random.Range(-365, 365));
			bool spawned = false;
			
			// Types without a case (GunsUpgrade, ExtraLife, ForceBlast) spawn nothing and leave
			// spawned false.
			switch(type)
			{
				case Pickup.PickupType.Health:
					spawned = mSelf.m_HealthPickups.ForceSpawn(dir, loc, rot); 
					break;
				case Pickup.PickupType.GreenCrystal:
					spawned = mSelf.m_GreenCrystalPickups.ForceSpawn(dir, loc, rot); 
					break;
				case Pickup.PickupType.Nuke:
					spawned = mSelf.m_NukePickups.ForceSpawn(dir, loc, rot); 
					break;
				case Pickup.PickupType.ArmorShield:
					spawned = mSelf.m_ArmorShieldPickups.ForceSpawn(dir, loc, rot); 
					break;
	
				case Pickup.PickupType.ReflectionShield:
					spawned = mSelf.m_ReflectionShieldPickups.ForceSpawn(dir, loc, rot); 
					break;
				case Pickup.PickupType.InvincibilityShield:
					spawned = mSelf.m_InvincibilityShieldPickups.ForceSpawn(dir, loc, rot); 
					break;
				case Pickup.PickupType.GoldBar:
					spawned = mSelf.m_GoldBarPickups.ForceSpawn(dir, loc, rot); 
					break;
				case Pickup.PickupType.SpiralBlast:
					spawned = mSelf.m_SpiralBombPickups.ForceSpawn(dir, loc, rot); 
					break;
				case Pickup.PickupType.Turret:
					spawned = mSelf.m_TurretPickups.ForceSpawn(dir, loc, rot); 
					break;
				case Pickup.PickupType.ItemCrate:
					spawned = mSelf.m_EnhancerPickups.ForceSpawn(dir, loc, rot); 
					break;
				case Pickup.PickupType.GoldShield:
					spawned = mSelf.m_GoldShieldPickups.ForceSpawn(dir, loc, rot); 
					break;
					
			}
			
			// Only successful pool spawns count toward the scene's pickup total.
			if(spawned)
			{
				LevelManager.mSceneInfo.m_PickupsSpawned ++;
			}
		}
	}
}
