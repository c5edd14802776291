/*
 * Plays a level-up burst by moving three particle emitters to a position. The two circles emit the
 * requested particle count, and the spikes emit their full maxEmission. A sound also plays if
 * sound is on. Awake turns off continuous emission so particles appear only through Show, which
 * callers reach through the static mSelf.
 */
using UnityEngine;

public class PlayerLevelUpEmitter : MonoBehaviour 
{
	public static PlayerLevelUpEmitter mSelf;
	
	public ParticleEmitter m_InnerCircle;
	public ParticleEmitter m_OuterCircle;
	public ParticleEmitter m_Spikes;
	
	public AudioClip m_LevelUpClip;
	
	void Awake()
	{
		mSelf = this;
		
		m_InnerCircle.emit = false;
		m_OuterCircle.emit = false;
		m_Spikes.emit = false;
	}
	
	
	// Use this for initialization
	void Start () 
	{		
	}
	
	void TestEmiter()
	{
		// Once invoked by name, this shows 2 particles here and reschedules itself every 2
		// seconds.
		Show(2, transform.position);		
		Invoke("TestEmiter", 2.0f);
	}
	
	// Update is called once per frame
	void Update () 
	{		
	}
	
	public void Show(int particles, Vector3 position)
	{
		m_InnerCircle.transform.position = position;
		m_OuterCircle.transform.position = position;
		m_Spikes.transform.position = position;
		m_InnerCircle.Emit(particles);
		m_OuterCircle.Emit(particles);
		m_Spikes.Emit((int)m_Spikes.maxEmission);
		
		if(m_LevelUpClip != null
			&& SharedCode.GameOptions.mSoundOn)
		{
			// The clip plays at the world origin, not at position, at the game's sound volume.
			AudioSource.PlayClipAtPoint(m_LevelUpClip, Vector3.zero, SharedCode.GameOptions.SoundVolume);
		}
	}
}
