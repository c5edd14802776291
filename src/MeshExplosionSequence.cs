/*
 * Plays a timed chain of explosions over the mesh. StartSequence arms a countdown. Update then
 * spawns one large sprite-sheet explosion with a sound at a random point on the renderer's bounds,
 * each time the frequency interval has passed in LevelManager's scene time. When the last
 * explosion fires and a completion handler is subscribed, the final explosion group made in Awake
 * is moved to this object, each of its emitters bursts m_ParticleCount particles, and
 * OnSequenceComplete is raised.
 */
using UnityEngine;
using static SharedCode;

[RequireComponent(typeof(MeshRenderer))]
public class MeshExplosionSequence : MonoBehaviour
{
	public delegate void OnSequenceComplete_EventHandler(MeshExplosionSequence sender);
	public event OnSequenceComplete_EventHandler OnSequenceComplete;
	
	/// <summary>
	/// Added to each spawn point; the default z of -0.1 puts explosions 0.1 beyond bounds.min.z on
	/// the negative-z side.
	/// </summary>
	public Vector3 m_Offset = new Vector3(0f,0f,-0.1f);
	public AudioClip m_ExplosionClip;
	public int m_ParticleCount = 1;
	public float m_ExplosionFrequency = 0.1f;
	public GameObject m_FinalExplosionGroupPrefab;
	public AudioClip m_FinalExplosionClip;
	private ParticleEmitter[] m_FinalExplosions;
	private Transform m_FinalExplosionTransform;
	
	private Transform m_Transform;
	private MeshRenderer m_MeshRenderer;
	private float m_LastExplosion;
	private int m_ExplosionsRemaining;
			
	void Awake ()
	{
		
		m_Transform = transform;
		if(m_FinalExplosionGroupPrefab != null)
		{
			// The group is instantiated once here and reused; emit is switched off so its emitters
			// only fire through the explicit Emit calls in Update.
			GameObject clone = (GameObject)Instantiate(m_FinalExplosionGroupPrefab);
			m_FinalExplosions = clone.GetComponentsInChildren<ParticleEmitter>();
			for(int j=0;j<m_FinalExplosions.Length;j++)
			{
				m_FinalExplosions[j].emit = false;
			}
			m_FinalExplosionTransform = clone.transform;
		}
		m_MeshRenderer = GetComponent<MeshRenderer>();
		
	}
	
	void Start ()
	{
	
	}

	void Audio_PlayExplosion()
	{
		if(m_ExplosionClip!=null && GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_ExplosionClip, m_Transform.position, GameOptions.SoundVolume);
		}
	}
	
	void Audio_PlayFinalExplosion()
	{
		if(m_FinalExplosionClip!=null && GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_FinalExplosionClip, m_Transform.position, GameOptions.SoundVolume);
		}
	}
	
	void Update ()
	{
		// Because StartSequence zeroes m_LastExplosion, the first explosion fires as soon as scene
		// time exceeds m_ExplosionFrequency; at 0.1, each later one needs more than 0.1 s of scene
		// time after the previous one.
		if(m_ExplosionsRemaining>0 && m_LastExplosion + m_ExplosionFrequency < LevelManager.mSceneInfo.m_Time)
		{
			//do explosion at random spot on mesh
			Bounds bounds = m_MeshRenderer.bounds;
			// X and y are random within the renderer's world bounds, while z is pinned to
			// bounds.min.z plus the offset rather than randomised.
			Vector3 position = new Vector3(Random.Range(bounds.min.x,bounds.max.x) + m_Offset.x,Random.Range(bounds.min.y,bounds.max.y)+m_Offset.y, bounds.min.z+m_Offset.z);
			Audio_PlayExplosion();
			ParticleSpawnManager.SpawnHTSpriteSheetEmitter(ParticleSpawnManager.HTSpriteSheetEmitters.LargeExplosion,position);
			m_ExplosionsRemaining--;
			
			// Both the final burst and the event need a subscriber; after StartSequence(3), this
			// block runs on the third explosion.
			if(OnSequenceComplete != null && m_ExplosionsRemaining <= 0)
			{
				if(m_FinalExplosions!=null)
				{
					Audio_PlayFinalExplosion();
					m_FinalExplosionTransform.position = m_Transform.position;
					for(int j=0;j<m_FinalExplosions.Length;j++)
					{
						m_FinalExplosions[j].Emit(m_ParticleCount);
					}
				}
				OnSequenceComplete(this);
			}
		
			m_LastExplosion = LevelManager.mSceneInfo.m_Time;
		}		
	}  
	
	//Calling this triggers the explosions
	public void StartSequence(int totalExplosions)
	{
		// A totalExplosions of zero or less arms nothing: the block in Update never runs and no
		// completion is raised.
		m_LastExplosion = 0f;
		m_ExplosionsRemaining = totalExplosions;
	}
}
