using UnityEngine;

/// <summary>
/// An object that can detonate without warning after a random period of time. Causes a burst of damage on detonation
/// </summary>
[RequireComponent(typeof(BurstDamage))]
public class BurstDetonator : MonoBehaviour {
	
	// ----------------------------------------
	/// <summary>minimum detination time in seconds</summary>
	public float m_MinDetonationTime;
	/// <summary>maximum detination time in seconds</summary>
	public float m_MaxDetonationTime;
	/// <summary>time object was spawned</summary>
	private float m_startTime;
	/// <summary>time left before detinating</summary>
	private float m_fuse;
	/// <summary>Object that spawned this detonator</summary>
	public SpriteBase m_SpriteBase;
	/// <summary>damage object attached to this object</summary>
	private BurstDamage m_BurstDamage;
	//-------------------------------
	
	void Awake()
	{
		m_BurstDamage = GetComponent<BurstDamage>();
		// The owning sprite must be assigned in the editor before Awake, or subscribing fails.
		m_SpriteBase.OnSpriteKill += new SpriteBase.OnSpriteKill_EventHandler(m_SpriteBase_OnSpriteKill);
		m_SpriteBase.OnSpriteDetonate += new SpriteBase.OnSpriteDetonate_EventHandler(m_SpriteBase_OnSpriteDetonate);
		m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
	}
	
	/// <summary>
	/// Each spawn rolls a new fuse between the minimum and maximum and measures it from scene time.
	/// </summary>
	void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
	{
		// Determine time till detonation
		m_fuse = Random.Range(m_MinDetonationTime, m_MaxDetonationTime);
		// Get starting time
		m_startTime = LevelManager.mSceneInfo.m_Time;
	}
	
	void m_SpriteBase_OnSpriteDetonate(SpriteBase sender)
	{
		// Apply burst damage
		m_BurstDamage.ApplyDamage();
	}
	
	/// <summary>
	/// Clearing the fuse stops a killed sprite from exploding later.
	/// </summary>
	void m_SpriteBase_OnSpriteKill (SpriteBase sender)
	{
		m_fuse=0;
	}
	
	void Update()
	{
		// A fuse of zero means unarmed.
		if(m_fuse>0)
		{
			if(LevelManager.mSceneInfo.m_Time>=m_startTime+m_fuse)
			{
				// The fuse is cleared before detonating so the detonation, which reaches the
				// damage handler, runs only once.
				m_fuse=0;
				m_SpriteBase.Detonate();
			}
		}
	}
	
	/// <summary>
	/// Reset values. Fuse set to 0, starting time set to 0
	/// </summary>
	public void Reset()
	{
		m_fuse=0;
		m_startTime=0;
	}
}
