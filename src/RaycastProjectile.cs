using UnityEngine;

public class RaycastProjectile : MonoBehaviour {
	//This script acts just like a projectile, including motion (but simpler)
	//At the end of its journey it will trigger a particle effect at its location and destroy itself
	//Can also control the self destruct time so effect and destruction is delayed. Or it can just be timed out.

	public ParticleEmitter hitParticles;
	public Vector3 m_Velocity;
	private Transform m_LocalTransform;
	public float timeOut = 0.5f;

	void Start()
	{
		m_LocalTransform = transform;
		// Timeout self-destruct, in case nothing calls Kill first.
		Invoke("Kill", timeOut);
	}

	//Call this method to create a particle effect at the collision site
	public void Detonate(Vector3 position, Quaternion rotation)
	{
		ParticleEmitter spawned = (ParticleEmitter)Instantiate(hitParticles, position, rotation);
		spawned.emit = true;
                
	}

	void Update () 
	{
		if (PauseButton.mGamePaused)
		{
			return;
		}

		//Move this object
		m_LocalTransform.position += m_Velocity * Time.deltaTime;
	}
	
	void Kill()
	{
		//Turn off the particle emitter first before destroying the line-object so emission doesn't disappear.
		ParticleEmitter particleEmitter = (ParticleEmitter)GetComponentInChildren(typeof(ParticleEmitter));
		// Emission stops before Destroy so particles already emitted aren't cut off at once.
		if (particleEmitter)
		{
			particleEmitter.emit = false;
			// Detached so it outlives this object until its last particle is gone.
			particleEmitter.transform.parent = null;
			Destroy(particleEmitter.gameObject, particleEmitter.maxEnergy);
		}
		Destroy(gameObject);
	}
}
