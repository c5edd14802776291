using UnityEngine;

/* Trail to be placed onto a Parent object of a GameObject and whenever Emit is triggered in the calling code, the trail elements will emit (as setup in the editor per object).
 * Emitting is not a requirement (however it does have a simple method) as the calling code could be wanting to emit a trail differently. Either way the script is kept simple to work with. */

[RequireComponent (typeof (ParticleEmitter))]
public class ReflectionTrail : MonoBehaviour 
{
	//Member Variables
	ParticleEmitter m_ParticleEmitter;
	
	//Editor Variables
	[HideInInspector] public Transform m_Transform;
	[HideInInspector] public bool m_Emit;
	public int m_ParticleCount;
	
	//One time load
	void Awake()
	{
		m_ParticleEmitter = GetComponent<ParticleEmitter>();
		// Emitter stays off so particles come only from the explicit Emit calls in Update.
		m_ParticleEmitter.emit = false;
		
		m_Transform = transform;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_Emit == true)
		{
			// While m_Emit is set, m_ParticleCount particles are emitted every frame, so the
			// amount depends on frame rate.
			if (m_ParticleCount > 0)
			{
				m_ParticleEmitter.Emit(m_ParticleCount);
			}
		}
	}
}
