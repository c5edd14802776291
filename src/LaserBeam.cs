/*
 * Draws a pulsing laser beam with a LineRenderer and, while it fires, damages SpriteBase targets
 * it touches. Each frame Update casts a ray in the XY plane from the object's position. It draws
 * the line to the hit point or to the maximum distance, scrolls and pulses the texture and width,
 * and deals damage no more often than once per hit gap. Fire gives a timed shot, FireConstant
 * fires until StopConstantFire, and InvokeFire arms a fuse that Update checks while the beam is
 * idle and then calls Fire. Every instance joins a static list in Awake, leaves it in OnDestroy,
 * and takes the next value of a shared identity counter.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent ( typeof ( LineRenderer ) )]
public class LaserBeam : MonoBehaviour
{
	public enum DirectionType
	{
		Forward,
		Manual,
	};
	/// <summary>
	/// Forward aims along the transform's forward, or along the forward cached by Awake or
	/// InitializeForward when m_UseCachedForward is set; Manual aims along the vector given to
	/// SetDirection.
	/// </summary>
	public DirectionType m_DirectionType = DirectionType.Forward;
	public int m_Damage = 25;
	public AudioClip m_HitSound;
	public ParticleEmitter m_FireEmitterPrefab;
	/// <summary>
	/// Instance made from m_FireEmitterPrefab in Awake and parented to this beam; it stays null
	/// when no prefab is assigned.
	/// </summary>
	ParticleEmitter m_FireEmitter = null;
	public Vector3 m_FireEmitterOffset;
    public ParticleSpawnManager.Emitters m_HitEmitter;
	public bool m_Debug = false;
	
	/// <summary>
	/// AudioSource volume read in Awake; every play scales it by the game sound volume.
	/// </summary>
	float m_InitialVolume = 1.0f;
	float aniTime = 0;
	/// <summary>
	/// Multiplies the scroll speed; nothing here changes it from 1.
	/// </summary>
	float aniDir = 1.0f;
	
	// scroll speed in normal x / sec
	public float m_ScrollSpeed = 0.5f;
	// frequency in herz = pulse / sec
	public float m_PulseSpeed = 1.5f;
	
	public float m_NoiseSize = 1.0f;
	
	public float m_MaxBeamWidth = 0.5f;
	/// <summary>
	/// This is a fraction of m_MaxBeamWidth, not a width. With the defaults, the pulse value 0..1
	/// is raised to at least 0.2, then multiplied by 0.5, so the width swings between 0.1 and 0.5.
	/// </summary>
	public float m_MinBeamWidth = 0.2f;
	
	public float m_MaxBeamDistance = 100.0f;

	float m_TimeFired = 0.0f;
	/// <summary>
	/// Zero means no time limit; FireConstant sets it.
	/// </summary>
	float m_FireDuration = 0.0f;
	
	/// <summary>
	/// Minimum scene-time seconds between two damage ticks on a target.
	/// </summary>
	public float m_HitGap = 0.1f;
	float m_LastHit = 0.0f;
	/// <summary>
	/// Emitter values captured in Awake, so Initialize scales from these originals instead of
	/// compounding its own earlier scaling.
	/// </summary>
	float m_InitMaxSize = 0;
	Vector3 m_InitRndVelocity = Vector3.zero;
	
	public float m_FireEmitterMagnitude = 1.0f;
	
	[HideInInspector] public int m_Identity = 0;
	static int mNextIdentity = 1;

    public static List<LaserBeam> mLaserBeams = new List<LaserBeam>();
	
	void Awake()
	{
        mLaserBeams.Add ( this );

		m_Identity = mNextIdentity;
		mNextIdentity ++;
		m_hitInfo = new RaycastHit();
		m_Renderer = GetComponent<Renderer>();
		// Reading Renderer.material gives this renderer its own material instance, so the offset
		// and scale animation does not change other beams sharing the asset.
		m_RendererMaterial = m_Renderer.material;
		m_Transform = transform;
		m_LineRenderer = GetComponent<LineRenderer>();
		debugArrow = GetComponentInChildren<MeshRenderer>();
		
		m_InitialForward = m_Transform.forward;
		// Manual mode aims along the starting forward until SetDirection is called.
		m_ManualDirection = m_InitialForward;
		
		if ( m_FireEmitterPrefab != null )
		{
			m_FireEmitter = Instantiate ( m_FireEmitterPrefab ) as ParticleEmitter;
			m_FireEmitter.transform.parent = m_Transform;
			m_FireEmitter.transform.localPosition = m_FireEmitterOffset;
			// Automatic emission is off because Update calls Emit(10) itself on each firing frame.
			m_FireEmitter.emit = false;
			
			m_InitMaxSize = m_FireEmitter.maxSize;
			m_InitRndVelocity = m_FireEmitter.rndVelocity;
		}
		
		// Keeps the beam sound silent until a Fire call.
		GetComponent<AudioSource>().Stop ();
		m_InitialVolume = GetComponent<AudioSource>().volume;
		
		ComputeHitLayerMask();
	}

    void OnDestroy()
    {
        mLaserBeams.Remove(this);
    }

	public string[] m_HitLayers = null;
	int m_HitLayerMask = 0;
	
	/// <summary>
	/// ORs one bit per named layer into the mask and never clears it, so repeated calls accumulate.
	/// NameToLayer returns -1 for an unknown name, and -1 &amp; 31 is 31, so such a name sets bit
	/// 31. With no names the mask stays 0, and a raycast with mask 0 hits nothing.
	/// </summary>
	public void ComputeHitLayerMask ()
	{
		if ( m_HitLayers != null && m_HitLayers.Length > 0 )
		{
			for ( int i = 0; i < m_HitLayers.Length; ++i )
			{
				m_HitLayerMask |= 1 << ( LayerMask.NameToLayer ( m_HitLayers [ i ] ) & 31 );
			}
		}
	}
	
	void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawRay(transform.position, transform.forward);			
	}

	void OnEnable()
	{
		if ( debugArrow != null )
		{
			debugArrow.gameObject.SetActive ( false );
		}
        Reset();
    }
	
	bool m_Firing = false;
	bool m_Invoking = false;
	float m_InvokeFuse = 0.0f;
	float m_InvokeStarted = 0.0f;
	
	/// <summary>
	/// Non-short-circuit OR of the two flags; both are plain fields, so the result is the same as
	/// ||.
	/// </summary>
	public bool IsInvokingOrFiring { get { return m_Invoking | m_Firing; } }

    public bool IsFiring { get { return m_Firing; } }
	
	public bool m_UseCachedForward = false;
	
	public void InitializeForward ()
	{
		m_InitialForward = m_Transform.forward;
	}
	
	LineRenderer m_LineRenderer = null;
	RaycastHit m_hitInfo;
	[HideInInspector] public Transform m_Transform = null;
	Vector3 m_InitialForward = Vector3.zero;
	Vector3 m_ManualDirection = Vector3.zero;
	Renderer m_Renderer = null;
	MeshRenderer debugArrow = null;
	Material m_RendererMaterial = null;
	public float m_HitDepth = 1.0f;

	void PlayAudio_HitClip ()
	{
		if ( m_HitSound != null && SharedCode.GameOptions.mSoundOn )
		{
			AudioSource.PlayClipAtPoint ( m_HitSound, m_Transform.position, SharedCode.GameOptions.SoundVolume * 0.25f );		
		}		
	}

	void Start()
	{
		Initialize();
		
		if ( m_Debug )
		{
			TestFire ();
		}
	}
	
	/// <summary>
	/// Clears timers and flags and stops the audio. A magnitude of 1 doubles the emitter's random
	/// velocity and max size relative to their Awake values; a magnitude of 0 leaves them as they
	/// are.
	/// </summary>
	public void Initialize ()
	{
		m_LastHit = 0.0f;
		aniTime = 0;
		m_InvokeFuse = 0;
		m_InvokeStarted = 0.0f;

		m_Invoking = false;
		m_Firing = false;

		if ( m_FireEmitter != null && m_FireEmitterMagnitude != 0.0f )
		{
			m_FireEmitter.rndVelocity = m_InitRndVelocity * ( 1.0f + m_FireEmitterMagnitude );
			m_FireEmitter.maxSize = m_InitMaxSize * ( 1.0f + m_FireEmitterMagnitude );
		}		
		
		GetComponent<AudioSource>().Stop ();
	}
	
	[HideInInspector] public bool m_ApplyPoints = false;
	[HideInInspector] public SpriteBase m_LastContactedTarget = null;

	public void Reset ()
	{
        // Unity's overloaded equality makes this true for a destroyed component, whose
        // LineRenderer would no longer be usable.
        if (this == null)
        {
            return;
        }

		Initialize();
		
		m_LineRenderer.enabled = false;
		m_LineRenderer.SetPosition(0, Vector3.zero);
		m_LineRenderer.SetPosition(1, Vector3.zero);

		m_LastContactedTarget = null;
	}
	
	void OnDisable()
	{
		m_LastContactedTarget = null;
        m_Firing = false;
	}

	public void StopConstantFire ()
	{
		m_Firing = false;
	}
	
	public void SetDirection ( Vector3 direction )
	{
		m_ManualDirection = direction.normalized;		
	}
	
	/// <summary>
	/// A duration greater than zero ends the shot that many scene-time seconds after this call;
	/// zero or less fires until it is stopped.
	/// </summary>
	public void Fire ( float duration )
	{
		m_FireDuration = duration;				
		m_TimeFired = LevelManager.mSceneInfo.m_Time;
		m_Firing = true;
		
		m_LineRenderer.enabled = true;
		
		if ( SharedCode.GameOptions.mSoundOn && GetComponent<AudioSource>().enabled )
		{
			GetComponent<AudioSource>().volume = m_InitialVolume * SharedCode.GameOptions.SoundVolume;
			GetComponent<AudioSource>().Play ();
		}
	}
	
	public void FireConstant ()
	{
		m_FireDuration = 0.0f;
		m_TimeFired = LevelManager.mSceneInfo.m_Time;
		m_Firing = true;
		
		m_LineRenderer.enabled = true;
		
		if ( SharedCode.GameOptions.mSoundOn && GetComponent<AudioSource>().enabled )
		{
			GetComponent<AudioSource>().volume = m_InitialVolume * SharedCode.GameOptions.SoundVolume;
			GetComponent<AudioSource>().Play ();
		}
	}
	
	/// <summary>
	/// Arms a fuse and leaves the beam idle; Update's idle branch calls FireInvoked once the fuse
	/// has passed. For example, a fuse of 2 started at scene time 10 fires on the first frame after
	/// time 12.
	/// </summary>
	public void InvokeFire ( float fuseLength, float duration )
	{
		m_InvokeFuse = fuseLength;
		m_FireDuration = duration;
		m_Invoking = true;
		m_Firing = false;
		
		GetComponent<AudioSource>().Stop ();
		
		m_InvokeStarted = LevelManager.mSceneInfo.m_Time;
	}
	
	void FireInvoked ()
	{
		m_InvokeFuse = 0.0f;
		m_InvokeStarted = 0.0f;
		m_Invoking = false;
		m_Firing = false;
		Fire ( m_FireDuration );
	}
	
	void TestFire ()
	{
		FireConstant();
	}
	
	void Update()
	{
		// While paused, the line is hidden and the audio paused, but m_Firing is kept, so the beam
		// resumes after unpausing.
		if ( PauseButton.mGamePaused )
		{
			m_LineRenderer.enabled = false;
			GetComponent<AudioSource>().Pause ();
			return;
		}
		
		// Outside the Playing state, and not on a prototype level, the beam takes the idle branch
		// and is hidden even when m_Firing is set.
		if ( m_Firing && ( LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing || LevelManager.mSelf.m_IsPrototypeLevel ) )
		{			
			if ( !GetComponent<AudioSource>().isPlaying && SharedCode.GameOptions.mSoundOn )
			{
				GetComponent<AudioSource>().volume = m_InitialVolume * SharedCode.GameOptions.SoundVolume;
				GetComponent<AudioSource>().Play();
			}
			
			// A 3-second shot fired at time 10 stops on the first frame after 13, yet that frame
			// still draws and damages once more.
			if ( m_FireDuration > 0.0f && m_FireDuration + m_TimeFired < LevelManager.mSceneInfo.m_Time )
			{
				m_Firing = false;
				GetComponent<AudioSource>().Stop ();
			}

			Vector3 startPosition = m_Transform.position;
			Vector3 startPositionFlattened = startPosition;
			// The ray starts at z = 0 and its direction has z removed so the test stays in the XY
			// plane; the drawn line still starts at the real position.
			startPositionFlattened.z = 0;
			Vector3 hitDirection = Vector3.zero;
			switch ( m_DirectionType )
			{
			case DirectionType.Forward:
				if ( m_UseCachedForward )
				{
					hitDirection = m_InitialForward;
				}
				else
				{
					hitDirection = m_Transform.forward;
				}
				break;
			case DirectionType.Manual:
				hitDirection = m_ManualDirection;
				break;
			}
			hitDirection.z = 0;
			
			// spawn emitter
			if ( m_FireEmitter != null )
			{
				m_FireEmitter.Emit(10);
			}
			
			// animate tex offset
			Vector2 uv = m_RendererMaterial.mainTextureOffset;
			uv.x += Time.deltaTime * aniDir * m_ScrollSpeed;
			m_RendererMaterial.mainTextureOffset = uv;
			
			m_RendererMaterial.SetTextureOffset( "_NoiseTex", new Vector2( -Time.time * aniDir * m_ScrollSpeed, 0 ) );

			// animate line width
			float lineWidth = Mathf.PingPong ( Time.time * m_PulseSpeed, 1.0f );
			lineWidth = Mathf.Max ( m_MinBeamWidth, lineWidth ) * m_MaxBeamWidth;
			m_LineRenderer.SetWidth ( lineWidth, lineWidth ); 

			m_LineRenderer.SetPosition ( 0, startPosition );
			
			// check if hit close objects
			if ( Physics.Raycast ( startPositionFlattened, hitDirection, out m_hitInfo, m_MaxBeamDistance, m_HitLayerMask ) )
			{
				// Pushes the visible end m_HitDepth units past the surface, into the target.
				Vector3 hitPoint = m_hitInfo.point + hitDirection * m_HitDepth;
				
				SpriteBase objSprite = m_hitInfo.transform.GetComponent<SpriteBase>();
				
				m_LastContactedTarget = objSprite;

				if ( objSprite != null && objSprite.m_LayerName == "Player" )
				{
					if ( objSprite.IsPlayerShieldEnabled )
					{
						if ( PlayerShip.mSelf.m_ShieldComponent.m_ShieldType == ForceField.ShieldType.Reflection )
						{
							PlayerShip.mSelf.m_ShieldComponent.QueueReflectedLaserBeam ( this, hitPoint ); 
						}
					}
				}
				
				// apply effect
				if ( objSprite != null && objSprite.gameObject.active )
				{
					// && binds tighter than ||, so non-player targets always pass, and the player
					// only passes while PlayerShip exists and is alive.
					if ( objSprite.m_LayerName != "Player" || PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive )
					{
						// A target that has not yet entered the screen takes no damage, and the
						// beam is drawn to full length through it.
						if ( objSprite.m_HasEnteredScreen )
						{
							// With a gap of 0.1 and a last hit at 5.0, the next damage comes only
							// after time 5.1; the hit particles still spawn every frame.
							if ( m_LastHit + m_HitGap < LevelManager.mSceneInfo.m_Time )
							{
								PlayAudio_HitClip ();
								
								// A true result from ApplyDamage is taken to mean the target is
								// destroyed: it detonates and, when m_ApplyPoints is set, awards
								// points.
								if ( objSprite.m_ColliderEnabled && objSprite.ApplyDamage ( m_Damage ) )
								{
									objSprite.Detonate ();
									
									if ( m_ApplyPoints == true )
									{
										objSprite.ApplyPoints();
									}
								}
								
								m_LastHit = LevelManager.mSceneInfo.m_Time;
							}
                            ParticleSpawnManager.SpawnEmitter ( m_HitEmitter, 5, hitPoint );
							
							m_LineRenderer.SetPosition( 1, hitPoint );
						}
						else
						{
							m_LineRenderer.SetPosition( 1, startPosition + hitDirection * m_MaxBeamDistance );							
						}
					}
					else
					{
						m_LineRenderer.SetPosition( 1, startPosition + hitDirection * m_MaxBeamDistance );							
					}
				}
				else
				{
					m_LineRenderer.SetPosition( 1, startPosition + hitDirection * m_MaxBeamDistance );						
				}

				// adjust tex scale
				uv = m_RendererMaterial.mainTextureScale;
				// 0.1 texture repeats per unit of hit distance, so a hit at 40 units gives 4; this
				// uses the ray distance even when the line was drawn to full length.
				uv.x = 0.1f * m_hitInfo.distance;
				m_RendererMaterial.mainTextureScale = uv;
				
				m_RendererMaterial.SetTextureScale( "_NoiseTex", new Vector2( 0.1f * m_MaxBeamDistance * m_NoiseSize, m_NoiseSize ) );
			}
			else
			{
				m_LastContactedTarget = null;

				Vector3 hitPoint = startPosition + hitDirection * m_MaxBeamDistance;
				m_LineRenderer.SetPosition( 1, hitPoint );
				// End-of-beam particles appear only where the beam end is inside the screen
				// bounds.
				if ( CameraHelper.mScreenBounds3D.Contains ( hitPoint ) )
				{
                    ParticleSpawnManager.SpawnEmitter ( m_HitEmitter, 2, hitPoint );
				}
				// adjust tex scale
				uv = m_RendererMaterial.mainTextureScale;
				uv.x = 0.1f * m_MaxBeamDistance;
				m_RendererMaterial.mainTextureScale = uv;
				
				m_RendererMaterial.SetTextureScale( "_NoiseTex", new Vector2(  0.1f * m_MaxBeamDistance * m_NoiseSize, m_NoiseSize ) );
			}
			
			// Turns the line back on after a pause hid it.
			if ( !m_LineRenderer.enabled )
				m_LineRenderer.enabled = true;
		}
		else
		{
			m_LastContactedTarget = null;

			if ( m_LineRenderer.enabled )
			{
				m_LineRenderer.enabled = false;
				m_LineRenderer.SetPosition(0, Vector3.zero);
				m_LineRenderer.SetPosition(1, Vector3.zero);
				
				// Clearing the last hit time lets the next shot damage on its first frame.
				m_LastHit = 0.0f;
				
				GetComponent<AudioSource>().Stop ();
			}
			
			// stop particle
			if ( m_FireEmitter != null )
			{
				m_FireEmitter.emit = false;
			}
			
			// The fuse is only checked here, while the beam is idle, which is why InvokeFire
			// clears m_Firing.
			if ( m_Invoking )
			{
				if ( m_InvokeFuse + m_InvokeStarted < LevelManager.mSceneInfo.m_Time )
				{
					FireInvoked ();
				} 
			}
		}
	}
}
