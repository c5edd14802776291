/*
 * Keeps small pools of particle emitters and sprite-sheet effects, and plays them through static
 * calls on the registered instance. Awake registers the instance and sizes the pools: one row per
 * inspector entry, with m_CopiesPerType copies in each row. CreateInstances must run next to fill
 * the rows. Only after that do SpawnEmitter and SpawnHTSpriteSheetEmitter have copies to use. Each
 * spawn takes the next copy of its type in turn, so the fourth spawn of a type reuses the first
 * copy.
 */
using UnityEngine;

public class ParticleSpawnManager : MonoBehaviour {

	public enum Emitters{
		None,
		LargeExplosion,
		FireballExplosion,
		HugeExplosion,
		UniversalWeaponExplosion,
		SmallAsteroidExplosion,
		SmallExplosion,
		NukeBlastRing,
		RedProtonExplosion,
		PurpleProtonBlast,
		MediumExplosion,
		ProxyMineBlastRing,
		LargeAsteroidExplosion,
		LaserHitGreen,
		ShockBallExplosion,
		MissileSmokeTrail,
		MissileSparkExhaust,
		OrangeSmallExplosion,
		LaserHitBlue,
		PlasmaMissileExhaust,
	}
	
	public enum HTSpriteSheetEmitters{
		None,
		SmallExplosion,
		MediumExplosion,
		LargeExplosion,
	}
	
	public static ParticleSpawnManager mSelf;
	public ParticleEmitter[] m_ParticleEmitters;
	
	public Emitters[] m_ForcedEmitters;
	
	public HTSpriteSheet[] m_HTSpriteSheetEmitters;
	private HTSpriteSheet[,] m_HTSpriteSheetEmitterInstances;
	
	private ParticleEmitter[,] m_ParticleEmitterInstances;
	private Transform[,] m_ParticleTransforms;
	
	private int[] m_NextSpawnedIndex;
	private int[] m_NextHTSpriteSheetSpawnedIndex;
	/// <summary>
	/// The pool depth for each type; both spawn methods wrap their round-robin index at this value.
	/// </summary>
	private int m_CopiesPerType = 3;
	
	// Use this for initialization
	void Awake () {
		// A later instance overwrites this reference, so the static spawn calls reach whichever
		// instance ran Awake last.
		mSelf = this;
		
		// A type's numeric value is used directly as the row index. So m_ParticleEmitters must
		// list prefabs in Emitters order, with slot 0 standing for None.
		m_ParticleEmitterInstances = new ParticleEmitter[m_ParticleEmitters.Length, m_CopiesPerType];
		m_ParticleTransforms = new Transform[m_ParticleEmitters.Length, m_CopiesPerType];
		
		m_NextSpawnedIndex = new int[m_ParticleEmitters.Length];
		
		m_HTSpriteSheetEmitterInstances = new HTSpriteSheet[m_HTSpriteSheetEmitters.Length, m_CopiesPerType];
		m_NextHTSpriteSheetSpawnedIndex = new int[m_HTSpriteSheetEmitters.Length];
		
	}
	
	/// <summary>
	/// Must run after Awake. Only particle types that some sprite, laser, player projectile or the
	/// forced list refers to get copies, so spawning any other type does nothing.
	/// </summary>
	public void CreateInstances(SpriteBase[] allSprites)
	{
		for (int i = 0; i < m_ParticleEmitters.Length; i++)
		{
			bool haveInstance = false;
			
			// Row 0 stands for None and is never searched, so it never gets copies.
			if (i > 0)
			{
				// Each later check runs only while no earlier source has matched, and each loop
				// stops at its first match.
				foreach(SpriteBase sprite in allSprites)
				{
					if ((int)sprite.m_DetonationEmitter1 == i || (int)sprite.m_DetonationEmitter2 == i)
					{
						haveInstance = true;
						break;
					}
				}
				
				if (!haveInstance)
				{
					foreach(LaserBeam laser in LaserBeam.mLaserBeams)
					{
						if ((int)laser.m_HitEmitter == i)
						{
							haveInstance = true;
							break;
						}
					}
				}
				
				if (!haveInstance && PlayerShip.mSelf != null)
				{
					foreach(UniversalProjectile proj in PlayerShip.mSelf.m_UniversalProjectiles_Cannon)
					{
						if ((int)proj.m_TrailEmitter == i || (int)proj.m_ExhaustEmitter == i)
						{
							haveInstance = true;
							break;
						}
					}
				}
				
				if (!haveInstance && PlayerShip.mSelf != null)
				{
					foreach(UniversalProjectile proj in PlayerShip.mSelf.m_UniversalProjectiles_Gunner)
					{
						if ((int)proj.m_TrailEmitter == i || (int)proj.m_ExhaustEmitter == i)
						{
							haveInstance = true;
							break;
						}
					}
				}
				
				if (!haveInstance && PlayerShip.mSelf != null)
				{
					foreach(UniversalProjectile proj in PlayerShip.mSelf.m_UniversalProjectiles_Missile)
					{
						if ((int)proj.m_TrailEmitter == i || (int)proj.m_ExhaustEmitter == i)
						{
							haveInstance = true;
							break;
						}
					}
				}	
				
				if (!haveInstance && m_ForcedEmitters != null && m_ForcedEmitters.Length > 0)
				{
					foreach(Emitters em in m_ForcedEmitters)
					{
						if ((int)em == i)
						{
							haveInstance = true;
							break;
						}
					}
				}
			}
			
			
			if (haveInstance)
			{
				for (int j = 0; j < m_CopiesPerType; j++)
				{
					if (i > 0)
					{
						m_ParticleEmitterInstances[i,j] = Instantiate<ParticleEmitter>(m_ParticleEmitters[i]);
						// The copies are made silent, so they emit only when SpawnEmitter calls
						// Emit.
						m_ParticleEmitterInstances[i,j].emit = false;
						m_ParticleTransforms[i,j] = m_ParticleEmitterInstances[i,j].transform;
					}
					else
					{
						m_ParticleEmitterInstances[i,j] = null;
					}
				}
			}
		}
		
		// Sprite-sheet copies are made for every row but 0, with no usage check.
		for (int i = 1; i < m_HTSpriteSheetEmitters.Length; i++)
		{
			for (int j = 0; j < m_CopiesPerType; j++)
			{
				m_HTSpriteSheetEmitterInstances[i, j] = Instantiate<HTSpriteSheet>(m_HTSpriteSheetEmitters[i]);
			}
		}
	}
	
	public static void SpawnEmitter(Emitters type, int particles, Vector3 position)
	{
		// Checking copy 0 is enough, because a row gets either all its copies or none.
		if (type != Emitters.None && mSelf != null && mSelf.m_ParticleEmitterInstances[(int)type, 0] != null)
		{
			int instanceIndex = mSelf.m_NextSpawnedIndex[(int)type];

			// The position parameter is a struct copy, so this shift does not change the caller's
			// vector.
			position.z -= 1.0f;
			
			mSelf.m_ParticleTransforms[(int)type, instanceIndex].position = position;
			mSelf.m_ParticleEmitterInstances[(int)type, instanceIndex].Emit(particles);
			
			// With 3 copies, successive spawns of one type use copies 0, 1, 2, 0, 1 and so on.
			if (instanceIndex < mSelf.m_CopiesPerType - 1)
			{
				instanceIndex++;
			}
			else
			{
				instanceIndex = 0;
			}
			
			mSelf.m_NextSpawnedIndex[(int)type] = instanceIndex;
		}
	}
	
	public static void SpawnHTSpriteSheetEmitter(HTSpriteSheetEmitters type, Vector3 position)
	{
		// This relies on CreateInstances having filled every row from 1 up; row 0 is excluded by
		// the None check.
		if (type != HTSpriteSheetEmitters.None && mSelf != null)
		{
			int instanceIndex = mSelf.m_NextHTSpriteSheetSpawnedIndex[(int)type];

			// Each call plays the next copy in turn, so a fourth call replays the first copy at
			// the new position.
			mSelf.m_HTSpriteSheetEmitterInstances[(int)type, instanceIndex].PlayEffect(position);
			
			if (instanceIndex < mSelf.m_CopiesPerType - 1)
			{
				instanceIndex++;
			}
			else
			{
				instanceIndex = 0;
			}
			
			mSelf.m_NextHTSpriteSheetSpawnedIndex[(int)type] = instanceIndex;
		}
	}
	
	
	void Start () {
	}
	
	void Update () {

	}
}
