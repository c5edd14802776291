/*
 * Emits bursts of particles from this object's position through a legacy ParticleEmitter, either
 * the assigned one or one found on this object. The bursts repeat only if Awake found an emitter.
 * Each burst draws a particle count between the emitter's min and max emission. Each particle gets
 * a random size and energy from the emitter's settings, a random rotation and spin, and a velocity
 * from GetShapedVelocity. That velocity lies in the x-z plane, or in 3D when m_Is3D is set.
 */
using UnityEngine;

public class ParticleBurst : MonoBehaviour {
	public int _numBits;
	public ParticleEmitter m_ParticleEmitter;
	public float _velocityRange, _exclusionPercent, _bitRange;
	public bool m_Is3D;

	// Use this for initialization
	void Awake () {
		if (m_ParticleEmitter == null)
		{
			m_ParticleEmitter = GetComponent<ParticleEmitter>();
		}
	}
	
	void Start()
	{
		if (m_ParticleEmitter != null)
		{
			// The first burst comes at once, then one every 3 seconds.
			InvokeRepeating("DoExplosion", 0f, 3.0f);
		}
	}
	
	void DoExplosion()
	{
		// The float draw is truncated: with minEmission 10 and maxEmission 20, a draw of 14.7
		// emits 14 particles.
		int numBits = (int)Random.Range(m_ParticleEmitter.minEmission, m_ParticleEmitter.maxEmission);
		for(int i = 0; i < numBits; i++){
			GetComponent<ParticleEmitter>().Emit(transform.position, GetShapedVelocity(), Random.Range(m_ParticleEmitter.minSize, m_ParticleEmitter.maxSize), Random.Range(m_ParticleEmitter.minEnergy, m_ParticleEmitter.maxEnergy), Color.grey, Random.Range(0f, 360f), Random.Range(25f, 350f));
		}
	} 
	
	public Vector3 GetBitDirection()
	{
		float angle=Random.Range(0f,360f);
		if(m_Is3D){
			float pitch=Random.Range(0f,360f);
			float cosAngle=Mathf.Cos(angle);
			// cos(angle) scales both pitch terms, so the vector has unit length: cos²a(cos²p +
			// sin²p) + sin²a = 1.
			return new Vector3(cosAngle*Mathf.Cos(pitch),cosAngle*Mathf.Sin(pitch),Mathf.Sin(angle));
		}
		return new Vector3(Mathf.Cos(angle),0,Mathf.Sin(angle));
	}
	
	public Vector3 GetShapedVelocity()
	{
		float angle=Random.Range(0f,360f);
		if(m_Is3D){
			float pitch=Random.Range(0f,360f);
			float cosAngle=Mathf.Cos(angle);
			// The unit direction is scaled by the value from Effect.GetShapedValue, so only that
			// value sets the speed.
			return new Vector3(cosAngle*Mathf.Cos(pitch),cosAngle*Mathf.Sin(pitch),Mathf.Sin(angle)) * Effect.GetShapedValue(_velocityRange, _exclusionPercent);
		}
		return new Vector3(Mathf.Cos(angle),0,Mathf.Sin(angle)) * Effect.GetShapedValue(_velocityRange, _exclusionPercent);
	}
}
