/*
 * A pooled background object that stays hidden and disabled until Launch places it, gives it a
 * velocity and shows it. While launched it moves in world space each unpaused frame, and Kill
 * hides it again once it falls behind the background camera. m_Available tells a pool whether it
 * can be reused.
 */
using UnityEngine;

public class BackgroundSprite : MonoBehaviour {
	private Transform m_Transform;
	public Vector3 m_Direction;
	[HideInInspector]
	public Vector3 m_bgCameraPosition;
	[HideInInspector]
	public bool m_Available = true;
	private ParticleEmitter m_ParticleEmitter;
	private MeshRenderer m_MeshRenderer;
	private TrailRenderer m_TrailRenderer;
	private float m_TrailTime;
	public float m_KillPaddingZ;
	
	void Awake()
	{
		mAcceleration = 0;
		m_Transform = transform;
		m_Available = true;
		m_ParticleEmitter = GetComponent<ParticleEmitter>();
		if(m_ParticleEmitter != null)
		{
			m_ParticleEmitter.emit = false;
		}
		m_MeshRenderer = GetComponent<MeshRenderer>();
		if(m_MeshRenderer != null)
		{
			m_MeshRenderer.enabled = false;
		}
		m_TrailRenderer = GetComponent<TrailRenderer>();
		if(m_TrailRenderer!=null)
		{
			// The trail's configured length is saved and zeroed so no trail draws while hidden;
			// Launch restores it.
			m_TrailTime = m_TrailRenderer.time;
			m_TrailRenderer.time=0;
		}
		enabled = false; 
	}
	
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Shared by every instance; zero keeps each sprite's own m_Direction, any other value replaces
	/// only the x speed.
	/// </summary>
	public static float mAcceleration =0;

	// Update is called once per frame
	void Update () {
		
		if(PauseButton.mGamePaused)
		{
			return;
		}
		
		Vector3 delta = m_Direction;
		if(mAcceleration!= 0)
		{
			// With acceleration set, x speed grows with scene time, e.g. time 10 and acceleration
			// 0.1 gives -2 before scaling by delta time below.
			delta.x = -(1+LevelManager.mSceneInfo.m_Time * mAcceleration);	
		}
		
		m_Transform.Translate(delta * Time.deltaTime, Space.World);


		// Example: camera z of -10 and padding of 5 kill the sprite once its z drops below -15.
		if(m_Transform.position.z < m_bgCameraPosition.z-m_KillPaddingZ)
		{
			Kill ();

		}
	}
	
	public void Launch(Vector3 position, Vector3 velocity)
	{
		m_Transform.position = position;
		m_Direction = velocity;
		
		if(m_ParticleEmitter != null)
		{
			m_ParticleEmitter.emit = true;
		}
		if(m_MeshRenderer != null)
		{
			m_MeshRenderer.enabled = true;
		}
		if(m_TrailRenderer!=null)
		{
			m_TrailRenderer.time = m_TrailTime;
		}
		enabled = true;
		m_Available = false;
	}
	
	public void Kill()
	{
		if(m_ParticleEmitter != null)
		{
			m_ParticleEmitter.emit = false;
		}
		if(m_MeshRenderer != null)
		{
			m_MeshRenderer.enabled = false;
		}
		if(m_TrailRenderer!=null)
		{
			// A near-zero time makes the existing trail vanish almost at once.
			m_TrailRenderer.time=0.001f;
		}
		enabled = false; 
		m_Available = true;
	}
}
